/*
 * Holds one row of the PORMITM table plus the working state that travels with it between the
 * panel, the model and the view. Only the five properties tagged with AttributeMapping are tied to
 * table columns. The rest carry status and activity codes, six security codes with a numeric
 * right, audit user and date strings, and a list of LogisticException entries that callers test to
 * decide success. Defaults are empty strings, zero, a status of "Unproven" and a security right of
 * 50, so a new instance never exposes null strings.
 */
using System.Collections.Generic;

using Dot.StreamObject;

using Ixlelin.Framework;
using Ixlelin.Framework.View;

using Ixlelin.Framework.Util;

namespace Ixlelin.UserPanel
{
    public class UID02808CE : EntityObject
	{
        private string _PO_NO = "";
        /// <summary>
        /// The mapping ties the property to the PORMITM column of the same name; properties without
        /// this attribute are not tied to any column.
        /// </summary>
        [AttributeMapping(TableName="PORMITM", ColumnName="PO_NO")]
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
        /// Starts at 0 rather than null, because decimal is a value type.
        /// </summary>
        private decimal _MITEM_AMT = 0;
        [AttributeMapping(TableName = "PORMITM", ColumnName = "MITEM_AMT")]
        public decimal MITEM_AMT
        {
            get { return _MITEM_AMT; }
            set { _MITEM_AMT = value; }
        }

        /// <summary>
        /// A public field rather than a property, created fresh for each entity; the panel copies
        /// this list to the view after every action and commits only when its Count is 0.
        /// </summary>
        public List<LogisticException> Exceptions = new List<LogisticException>();

        private string _DATA_ATVT_CODE = "";
        /// <summary>
        /// Starts as "Unproven"; the retrieve handler moves a result into the view only when this
        /// reads "Verified", so an entity whose status is never changed is not shown.
        /// </summary>
        private string _DATA_STATUS_CODE = "Unproven";
        public string DATA_STATUS_CODE
        {
            get { return _DATA_STATUS_CODE; }
            set { _DATA_STATUS_CODE = value; }
        }

        public string DATA_ATVT_CODE
        {
            get { return _DATA_ATVT_CODE; }
            set { _DATA_ATVT_CODE = value; }
        }

        private string _ATVT_CODE = "";
        public string ATVT_CODE
        {
            get { return _ATVT_CODE; }
            set { _ATVT_CODE = value; }
        }

        private string _P_DATA = "";
        public string P_DATA
        {
            get { return _P_DATA; }
            set { _P_DATA = value; }
        }

        private Wxf _Wxf = new Wxf();
        public Wxf Wxf
        {
            get { return _Wxf; }
            set { _Wxf = value; }
        }

        /// <summary>
        /// Computed on each read and never stored, with no setter; for PO_DMI "A1" it returns the
        /// Base64 form of "PO_DMI=A1", the same key name that the PICKUP branch reads back from the
        /// event options.
        /// </summary>
        public string PK_DATA
        {
            get
            {
                return ZZGeneral.Base64Encoder("PO_DMI=" + PO_DMI);
            }
        }

        private string _USECURITY_CODE1 = "";
        public string USECURITY_CODE1
        {
            get { return _USECURITY_CODE1; }
            set { _USECURITY_CODE1 = value; }
        }

        private string _USECURITY_CODE2 = "";
        public string USECURITY_CODE2
        {
            get { return _USECURITY_CODE2; }
            set { _USECURITY_CODE2 = value; }
        }

        private string _USECURITY_CODE3 = "";
        public string USECURITY_CODE3
        {
            get { return _USECURITY_CODE3; }
            set { _USECURITY_CODE3 = value; }
        }

        private string _USECURITY_CODE4 = "";
        public string USECURITY_CODE4
        {
            get { return _USECURITY_CODE4; }
            set { _USECURITY_CODE4 = value; }
        }

        private string _USECURITY_CODE5 = "";
        public string USECURITY_CODE5
        {
            get { return _USECURITY_CODE5; }
            set { _USECURITY_CODE5 = value; }
        }

        private string _USECURITY_CODE6 = "";
        public string USECURITY_CODE6
        {
            get { return _USECURITY_CODE6; }
            set { _USECURITY_CODE6 = value; }
        }

        /// <summary>
        /// Defaults to 50 when nothing assigns it.
        /// </summary>
        private int _USECURITY_RIGHT = 50;
        public int USECURITY_RIGHT
        {
            get { return _USECURITY_RIGHT; }
            set { _USECURITY_RIGHT = value; }
        }

        /// <summary>
        /// The audit dates are kept as strings, not DateTime, so no parsing or format check happens
        /// here.
        /// </summary>
        private string _UZADD_DATE = "";
        public string UZADD_DATE
        {
            get { return _UZADD_DATE; }
            set { _UZADD_DATE = value; }
        }

        private string _UZADD_USER = "";
        public string UZADD_USER
        {
            get { return _UZADD_USER; }
            set { _UZADD_USER = value; }
        }

        private string _UZCHG_DATE = "";
        public string UZCHG_DATE
        {
            get { return _UZCHG_DATE; }
            set { _UZCHG_DATE = value; }
        }

        private string _UZCHG_USER = "";
        public string UZCHG_USER
        {
            get { return _UZCHG_USER; }
            set { _UZCHG_USER = value; }
        }

    }
}
