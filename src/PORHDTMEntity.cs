using System;

using Dot.StreamObject;

namespace Ixlelin.Entity
{
    /// <summary>
    /// One row of PORHDTM, an order's header, as far as its status.
    /// </summary>
    public class PORHDTMEntity : EntityObject
    {
        private string _PO_NO = "";
        [AttributeMapping(TableName = "PORHDTM", ColumnName = "PO_NO")]
        public string PO_NO
        {
            get { return _PO_NO; }
            set { _PO_NO = value; }
        }

        private string _ODTP_STATUS = "";
        [AttributeMapping(TableName = "PORHDTM", ColumnName = "ODTP_STATUS")]
        public string ODTP_STATUS
        {
            get { return _ODTP_STATUS; }
            set { _ODTP_STATUS = value; }
        }
    }
}
