/*
 * Holds one PORMITM row as plain properties. Each getter and setter only reads or writes its own
 * private backing field, with no checks, conversion or change tracking. Each AttributeMapping
 * pairs the property with the PORMITM column of the same spelling. Since values pass only through
 * these properties, any rule about what a column may hold must be kept by the code that fills or
 * saves the entity.
 */
using System;

using Dot.StreamObject;

namespace Ixlelin.Entity
{
    /// <summary>
    /// One row of PORMITM, an order's cost line, with its audit and security columns.
    /// </summary>
    public class PORMITMEntity : EntityObject
    {
        /// <summary>
        /// Starts as an empty string rather than null, as every string field here does, so a fresh
        /// entity reads "" for each column it was never given. The setter stores whatever it gets,
        /// so assigning null replaces that "" with null.
        /// </summary>
        private string _PO_NO = "";
        [AttributeMapping(TableName = "PORMITM", ColumnName = "PO_NO")]
        public string PO_NO
        {
            get { return _PO_NO; }
            set { _PO_NO = value; }
        }

        private string _PO_DMI = "";
        [AttributeMapping(TableName = "PORMITM", ColumnName = "PO_DMI")]
        public string PO_DMI
        {
            get { return _PO_DMI; }
            set { _PO_DMI = value; }
        }

        private string _MITEM_NAME01 = "";
        [AttributeMapping(TableName = "PORMITM", ColumnName = "MITEM_NAME01")]
        public string MITEM_NAME01
        {
            get { return _MITEM_NAME01; }
            set { _MITEM_NAME01 = value; }
        }

        private string _MITEM_NAME02 = "";
        [AttributeMapping(TableName = "PORMITM", ColumnName = "MITEM_NAME02")]
        public string MITEM_NAME02
        {
            get { return _MITEM_NAME02; }
            set { _MITEM_NAME02 = value; }
        }

        /// <summary>
        /// A decimal, so the amount keeps base-ten fractions exact. It starts at 0, so an amount
        /// never set reads the same as one set to zero.
        /// </summary>
        private decimal _MITEM_AMT = 0;
        [AttributeMapping(TableName = "PORMITM", ColumnName = "MITEM_AMT")]
        public decimal MITEM_AMT
        {
            get { return _MITEM_AMT; }
            set { _MITEM_AMT = value; }
        }

        /// <summary>
        /// Starts at DateTime.MinValue because a non-nullable DateTime has no null. The same holds
        /// for ZCHG_DATE. A reader cannot tell an unset date from a date actually set to that
        /// value.
        /// </summary>
        private DateTime _ZADD_DATE = DateTime.MinValue;
        [AttributeMapping(TableName = "PORMITM", ColumnName = "ZADD_DATE")]
        public DateTime ZADD_DATE
        {
            get { return _ZADD_DATE; }
            set { _ZADD_DATE = value; }
        }

        private string _ZADD_USER = "";
        [AttributeMapping(TableName = "PORMITM", ColumnName = "ZADD_USER")]
        public string ZADD_USER
        {
            get { return _ZADD_USER; }
            set { _ZADD_USER = value; }
        }

        private DateTime _ZCHG_DATE = DateTime.MinValue;
        [AttributeMapping(TableName = "PORMITM", ColumnName = "ZCHG_DATE")]
        public DateTime ZCHG_DATE
        {
            get { return _ZCHG_DATE; }
            set { _ZCHG_DATE = value; }
        }

        private string _ZCHG_USER = "";
        [AttributeMapping(TableName = "PORMITM", ColumnName = "ZCHG_USER")]
        public string ZCHG_USER
        {
            get { return _ZCHG_USER; }
            set { _ZCHG_USER = value; }
        }

        private string _ZSECURITY_CODE1 = "";
        [AttributeMapping(TableName = "PORMITM", ColumnName = "ZSECURITY_CODE1")]
        public string ZSECURITY_CODE1
        {
            get { return _ZSECURITY_CODE1; }
            set { _ZSECURITY_CODE1 = value; }
        }

        private string _ZSECURITY_CODE2 = "";
        [AttributeMapping(TableName = "PORMITM", ColumnName = "ZSECURITY_CODE2")]
        public string ZSECURITY_CODE2
        {
            get { return _ZSECURITY_CODE2; }
            set { _ZSECURITY_CODE2 = value; }
        }

        private string _ZSECURITY_CODE3 = "";
        [AttributeMapping(TableName = "PORMITM", ColumnName = "ZSECURITY_CODE3")]
        public string ZSECURITY_CODE3
        {
            get { return _ZSECURITY_CODE3; }
            set { _ZSECURITY_CODE3 = value; }
        }

        private string _ZSECURITY_CODE4 = "";
        [AttributeMapping(TableName = "PORMITM", ColumnName = "ZSECURITY_CODE4")]
        public string ZSECURITY_CODE4
        {
            get { return _ZSECURITY_CODE4; }
            set { _ZSECURITY_CODE4 = value; }
        }

        private string _ZSECURITY_CODE5 = "";
        [AttributeMapping(TableName = "PORMITM", ColumnName = "ZSECURITY_CODE5")]
        public string ZSECURITY_CODE5
        {
            get { return _ZSECURITY_CODE5; }
            set { _ZSECURITY_CODE5 = value; }
        }

        private string _ZSECURITY_CODE6 = "";
        [AttributeMapping(TableName = "PORMITM", ColumnName = "ZSECURITY_CODE6")]
        public string ZSECURITY_CODE6
        {
            get { return _ZSECURITY_CODE6; }
            set { _ZSECURITY_CODE6 = value; }
        }

        /// <summary>
        /// Unlike the six string codes above, this is an int that starts at 0, so a right never
        /// assigned reads as 0.
        /// </summary>
        private int _ZSECURITY_RIGHT = 0;
        [AttributeMapping(TableName = "PORMITM", ColumnName = "ZSECURITY_RIGHT")]
        public int ZSECURITY_RIGHT
        {
            get { return _ZSECURITY_RIGHT; }
            set { _ZSECURITY_RIGHT = value; }
        }
    }
}
