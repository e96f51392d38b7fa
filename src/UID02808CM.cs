/*
 * Handles item rows of PORMITMEntity, keyed by PO_DMI and tied to a header row by PO_NO. It can
 * check and default them, list them into a grid, page through them one at a time, and insert,
 * update or delete them. Initialize must run after the base object's Trans, ZZLiveBlock and
 * ZZLOGON_ID are set, because it copies them into the helper objects that every later call uses.
 * Search, Retrieves, AddNew, Update and Delete first check a document right for "UID02808C". Most
 * problems are reported by adding LogisticException entries to the entity's Exceptions list, but a
 * failed header status check throws instead. AddNew and Update stop before saving if Verify
 * recorded any exception.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Web;
using Dot.StreamObject;
using Dot.StreamObject.Extension;
using Ixlelin.Framework;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;
using Ixlelin.Framework.Domain;
using Ixlelin.Framework.Export;
using Ixlelin.Entity;
using Ixlelin.Entity.Resolver;

namespace Ixlelin.UserPanel {
public class UID02808CM: BLogic
{
	//[System]
	private const String ZFILE_NAME = "UID02808CM";
	private const String IXLELIN_EDITION = "MIN";

	//[Declares]
	private CriteriaRetrieve objRetrieveEntity;
	private List<EntityObject> objEntityContainer;
	/// <summary>
	/// This condition is shared between methods. Verify, Retrieves, Update and Delete each
	/// overwrite it, so it only ever holds the condition of the most recent criteria built.
	/// </summary>
	private Condition objCondition;
	/// <summary>
	/// Carries the UID code set in the constructor. Default uses it to look up field defaults.
	/// </summary>
	private ZZDefault objDefault = new ZZDefault();
	/// <summary>
	/// Bound to table "PORMITM" in Initialize. It supplies the access, update and delete
	/// conditions, and the security codes stamped on new rows.
	/// </summary>
	private ZZDataPermission _DataPermission = new ZZDataPermission();
	private ZZDocsPermission _DocsPermission = new ZZDocsPermission();
	private ZZSetting _Setting = new ZZSetting();
	private XConvert _Convert = new XConvert();

	/// <summary>
	/// The UID code is set here so that it is in place before Initialize copies the session values
	/// into the same object.
	/// </summary>
	public UID02808CM()
	{
		//[Entity-Object-Class]
		objDefault.UID_CODE = "UID02808C";
	}

	/// <summary>
	/// Call this before any other method. Without it, the helpers would hold no transaction, live
	/// block or logon id from this object.
	/// </summary>
	public void Initialize()
	{
		objDefault.ZZLiveBlock = this.ZZLiveBlock;
		objDefault.Trans = this.Trans;
		objDefault.ZZLOGON_ID = this.ZZLOGON_ID;

		_Convert.ZZLiveBlock = this.ZZLiveBlock;
		_Convert.Trans = this.Trans;

		_DataPermission.ZZLiveBlock = this.ZZLiveBlock;
		_DataPermission.Trans = this.Trans;
		_DataPermission.TABLE_NAME  = "PORMITM";
		_DataPermission.ZZLOGON_ID = this.ZZLOGON_ID;
		// Called once here after the table name is set. AddNew repeats the same two steps before
		// it reads ACCESS_AUTH.
		_DataPermission.DataAccessRight();	// Access Right Condiftion Default

		_DocsPermission.ZZLiveBlock = this.ZZLiveBlock;
		_DocsPermission.Trans = this.Trans;

		_Setting.ZZLOGON_ID = this.ZZLOGON_ID;
		_Setting.Trans = this.Trans;
	}

	public UID02808CE Verify(UID02808CE _Entity)
	{
		// The trim happens before the required-field checks, so the later checks see the trimmed
		// value.
		_Entity.PO_DMI = _Entity.PO_DMI.Trim();

		// Missing required fields are collected rather than thrown, so a caller sees them all at
		// once. For example, a missing PO_NO and a missing MITEM_AMT give two exceptions.
		if (Util.IsNullOrEmpty(_Entity.PO_NO)) {
			_Entity.Exceptions.Add(new LogisticException("PO_NO", "DataMiss", ""));
		}

		if (Util.IsNullOrEmpty(_Entity.MITEM_NAME01)) {
			_Entity.Exceptions.Add(new LogisticException("MITEM_NAME01", "DataMiss", ""));
		}

		if (Util.IsNullOrEmpty(_Entity.MITEM_AMT)) {
			_Entity.Exceptions.Add(new LogisticException("MITEM_AMT", "DataMiss", ""));
		}

		//[상태체크]
		CriteriaRetrieve objRetrieveEntity = new CriteriaRetrieve(typeof(PORHDTMEntity));
		objCondition = objRetrieveEntity.NewCondition();
		objCondition.Equals("PO_NO", _Entity.PO_NO);
		EntityObject objEntityObject = Trans.RetrieveEntity(objRetrieveEntity);
		if ((objEntityObject != null)) {
			PORHDTMEntity objEntity = (PORHDTMEntity)objEntityObject;
			
			ZZStatusCheck objStatusCheck = new ZZStatusCheck();
			objStatusCheck.Trans = this.Trans;

			// Checks the header's ODTP_STATUS against the action code the caller put in ATVT_CODE
			// (ADDNEW or UPDATE). A failure throws, which aborts the whole call. If no header
			// matches PO_NO, no status check is made.
			if (!objStatusCheck.Validate("ODTP_CODE_DT", objEntity.ODTP_STATUS, _Entity.ATVT_CODE)) {
				throw new LogisticException("ODTP_STATUS", objStatusCheck.Caption, objEntity.ODTP_STATUS);
			}
		}

		return _Entity;
	}

	/// <summary>
	/// Entities are verified in input order and returned in the same order. An exception thrown for
	/// one entity stops the rest of the list.
	/// </summary>
	public List<UID02808CE> Verify(List<UID02808CE> _Entitys)
	{
		List<UID02808CE> _RtnEntitys = new List<UID02808CE>();

		foreach (UID02808CE _Entity in _Entitys) {
			_RtnEntitys.Add(Verify(_Entity));
		}

		return _RtnEntitys;
	}

	/// <summary>
	/// Passes each of the four fields' current value to getDefault and stores the result. All other
	/// fields are left as they are.
	/// </summary>
	public UID02808CE Default(UID02808CE _Entity)
	{
		_Entity.PO_DMI = objDefault.getDefault("PO_DMI", _Entity.PO_DMI);
		_Entity.MITEM_NAME01 = objDefault.getDefault("MITEM_NAME01", _Entity.MITEM_NAME01);
		_Entity.MITEM_NAME02 = objDefault.getDefault("MITEM_NAME02", _Entity.MITEM_NAME02);
		_Entity.MITEM_AMT = objDefault.getDefault("MITEM_AMT", _Entity.MITEM_AMT);

		return _Entity;
	}

	public List<UID02808CE> Default(List<UID02808CE> _Entitys)
	{
		List<UID02808CE> _RtnEntitys = new List<UID02808CE>();

		foreach (UID02808CE _Entity in _Entitys) {
			_RtnEntitys.Add(Default(_Entity));
		}

		return _RtnEntitys;
	}

	/// <summary>
	/// Builds the query from the "QID02808C" statement, adds up to three filters taken from the
	/// event data, and copies the rows into a Wxf grid.
	/// </summary>
	public UID02808CE Search(XEventArgs objEventArgs, UID02808CE _Entity)
	{
		//[권한체크]
		if (!_DocsPermission.AccessRight("UID02808C", this.ZZLOGON_ID, "ACCESS")) // UID_CODE, LOGON_ID, ROLE_CODE
		{
			_Entity.Exceptions.Add(new LogisticException("UID02808C", "NotAccessRight", ""));
			return _Entity;
		}

		//[Search-Statement-Setting]
		ZZSQLStatement STMT = new ZZSQLStatement();
		STMT.Trans = this.Trans;
		STMT.UID_CODE = "UID02808C";
		STMT.ZZLiveBlock = this.ZZLiveBlock;
		STMT.Restrict = objEventArgs.Top+1;
		STMT.Process("QID02808C");
		ZZQLite objQLite = STMT.oZZQLite;
		objQLite.AddXWhereClause("", objEventArgs.Data["T1"], objEventArgs.Data["V1"]);		// (##.)COLUMN = '####'
		objQLite.AddXWhereClause("", objEventArgs.Data["T2"], objEventArgs.Data["V2"]);		// (##.)COLUMN = ####
		objQLite.AddXWhereClause("", objEventArgs.Data["T3"], objEventArgs.Data["V3"]);		// (##.)COLUMN LIKE '%####%'
		objQLite.Make();

		//[Search-Statement-Process]
		QueryRows objQueryRows = new QueryRows(Trans);
		objQueryRows.CommandText = objQLite.SQLStatement;
		objQueryRows.Top = objEventArgs.Top+1;
		objQueryRows.Open();

		//[Header-Map2Wxf]
		Wxf oWxf = new Wxf();

		// Columns are declared from the attribute mappings before any row is added, so the names
		// assigned in the loop below already exist.
		oWxf.XDeclareStart();
		foreach (AttributeMapping objAttributeMapping in objQLite.AttributeMappings) {
			oWxf.XDeclare(objAttributeMapping);
		}
		oWxf.XDeclareFinal();

		//[Data-Maps]
		ZZCOLUMN objColumn = new ZZCOLUMN();
		objColumn.Trans = this.Trans;

		object objColumnValue;
		int nCol;

		// After each row, the loop stores the key string in PK_DATA, commits the row with Update
		// and moves on. The key written therefore always belongs to the row just filled.
		for(String strKeyData = ""; !objQueryRows.EOF; oWxf.PK_DATA = strKeyData, oWxf.Update(), objQueryRows.MoveNext())
		{
			strKeyData = "";

			oWxf.AddNew();
			nCol = 0;
			foreach (AttributeMapping objAttributeMapping in objQLite.AttributeMappings) {
				// nCol pairs each mapping with the reader column at the same position, so the
				// query's column order must match the order of AttributeMappings.
				objColumnValue = objQueryRows[nCol];
				oWxf[objAttributeMapping.Name] = objColumnValue;

				//[Primary Key]
				objColumn.getDefault(objAttributeMapping.TableName, objAttributeMapping.ColumnName);

				if (objColumn.PK_COLUMN_BIT) {
					if (strKeyData != "") {
						strKeyData += "|";
					}

					// Each key column is encoded separately and joined with "|". For example, key
					// columns PO_NO=A1 and PO_DMI=7 give Base64("PO_NO=A1")|Base64("PO_DMI=7").
					strKeyData += ZZGeneral.Base64Encoder(objAttributeMapping.ColumnName + "=" + objColumnValue);
				}

				nCol ++;
			}
		}

		objQueryRows.Close();

		_Entity.Wxf = oWxf;

		return _Entity;
	}

	/// <summary>
	/// Moves through records one at a time. It builds a condition and sort order from UDEF_CODE,
	/// fetches up to Top rows, and copies only the first row back into the entity.
	/// </summary>
	public UID02808CE Retrieves(XEventArgs objEventArgs, UID02808CE _Entity)
	{
		//[권한체크]
		if (!_DocsPermission.AccessRight("UID02808C", this.ZZLOGON_ID, "ACCESS")) // UID_CODE, LOGON_ID, ROLE_CODE
		{
			_Entity.Exceptions.Add(new LogisticException("UID02808C", "NotAccessRight", ""));
			return _Entity;
		}

		//[준비]
		CriteriaRetrieve objRetrieveEntity = new CriteriaRetrieve(typeof(PORMITMEntity));
		objRetrieveEntity.Top = objEventArgs.Top;
		objCondition = objRetrieveEntity.NewCondition();
		// Every ordering and comparison below flips on this flag, so one setting reverses the
		// whole navigation.
		bool AscOrder = _Setting.getBoolean("ZZOrderByAsc", "YES");

		//[조회CASE]
		switch (objEventArgs.UDEF_CODE)
		{
			case "FIRST":
				objRetrieveEntity.OrderBy("PO_DMI", AscOrder);
				break;

			// Sorting in the opposite direction makes the first row returned the last record.
			case "LAST":
				objRetrieveEntity.OrderBy("PO_DMI", !AscOrder);
				break;

			case "NEXT":
				// The bound is P_DATA when it is non-empty, and otherwise the current PO_DMI. For
				// example, in ascending order with PO_DMI "0005", the query asks for PO_DMI >
				// "0005" sorted ascending, so row one is the next record.
				if (_Entity.P_DATA == "") {
					if (AscOrder) {
						objCondition.GreaterThan("PO_DMI", _Entity.PO_DMI);
					} else {
						objCondition.LessThan("PO_DMI", _Entity.PO_DMI);
					}
				} else {
					if (AscOrder) {
						objCondition.GreaterThan("PO_DMI", _Entity.P_DATA);
					} else {
						objCondition.LessThan("PO_DMI", _Entity.P_DATA);
					}
				}
				objRetrieveEntity.OrderBy("PO_DMI", AscOrder); // 순방향으로 가져온다
				break;

			case "PREV":
				if (AscOrder) {
					objCondition.LessThan("PO_DMI", _Entity.PO_DMI);
				} else {
					objCondition.GreaterThan("PO_DMI", _Entity.PO_DMI);
				}
				// The reversed comparison together with the reversed sort makes the first row
				// returned the nearest earlier record.
				objRetrieveEntity.OrderBy("PO_DMI", !AscOrder); // 역방향으로 간다.
				break;

			case "CANCEL":
				objRetrieveEntity.OrderBy("PO_DMI", AscOrder);
				break;

			case "LOOKUP":
				//[TEST-S]중첩검색--(예) 조회조건이 2개일 때는 중첩조건
				ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_COLUMN_NAME...[" + objEventArgs.Data["LOOKUP_COLUMN_NAME"]);
				ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_DATA...[" + objEventArgs.Data["LOOKUP_DATA"]);

				String _ColumnNameS = objEventArgs.Data["LOOKUP_COLUMN_NAME"];
				String _DataS = objEventArgs.Data["LOOKUP_DATA"];

				// The extra ";" always leaves an empty last element. For example, "A;B" becomes
				// "A;B;", which splits into "A", "B" and "", so the loop runs three times.
				_ColumnNameS += ";";
				String[] _ColumnNames = _ColumnNameS.Split(';');

				for (int _n = 0; _n < _ColumnNames.Length; _n++) {
					String _ColName = _ColumnNames[_n];

					// Count covers every key in Data, not only the column names. When it is above
					// one, each column gets its own nested condition. Otherwise the expression is
					// added directly to the main condition.
					if (objEventArgs.Data.Count > 1) {
						Condition _Condition = objCondition.NewCondition();
						_Condition.Expression(_ColName, _DataS);
					} else {
						objCondition.Expression(_ColName, _DataS);	// 단독조회
					}
				}

				objRetrieveEntity.OrderBy("PO_DMI", AscOrder);
				//[TEST-E]중첩검색
				break;

			case "ACTIVETAB":
				// An empty PO_DMI adds no key filter, so the first record in sort order is
				// returned.
				if (_Entity.PO_DMI != "") {
					objCondition.Equals("PO_DMI", _Entity.PO_DMI);
				}
				objRetrieveEntity.OrderBy("PO_DMI", AscOrder);
				break;

			default:
				//[기본개인정보]
				if (_Entity.PO_DMI != "") {
					objCondition.Equals("PO_DMI", _Entity.PO_DMI);
				}
				objRetrieveEntity.OrderBy("PO_DMI", AscOrder);
				break;
		}

		//[검색권한제약]
		_DataPermission.AccessCondition(objCondition);

		// When PO_NO is given, navigation stays within that one header's items.
		if (!Util.IsNullOrEmpty(_Entity.PO_NO)) {
			objCondition.Equals("PO_NO", _Entity.PO_NO);
		}

		List<PORMITMEntity> PORMITMEntitys = Trans.RetrieveEntitys<PORMITMEntity>(objRetrieveEntity);
		ZZTrace.Debug(ZFILE_NAME, "...123456...[" + PORMITMEntitys.Count);
		// An empty result is reported according to the mode: NEXT gives DataEOF, PREV gives
		// DataBOF, FIRST and LAST give DataBlank. LOOKUP and ACTIVETAB return silently. Any other
		// mode returns the entity unchanged, except that CANCEL marks it Verified.
		if ((PORMITMEntitys.Count == 0) && (objEventArgs.UDEF_CODE == "NEXT")) {
			_Entity.Exceptions.Add(new LogisticException("PO_DMI", "DataEOF", "DataEOF"));
			return _Entity;
		} else if ((PORMITMEntitys.Count == 0) && (objEventArgs.UDEF_CODE == "PREV")) {
			_Entity.Exceptions.Add(new LogisticException("PO_DMI", "DataBOF", "DataBOF"));
			return _Entity;
		} else if ((PORMITMEntitys.Count == 0) && ((objEventArgs.UDEF_CODE == "FIRST") || (objEventArgs.UDEF_CODE == "LAST"))) {
			_Entity.Exceptions.Add(new LogisticException("PO_DMI", "DataBlank", "DataBlank"));
			return _Entity;
		} else if ((PORMITMEntitys.Count == 0) && (objEventArgs.UDEF_CODE == "LOOKUP")) {
			//[NOT-FOUND]
			return _Entity;
		} else if ((PORMITMEntitys.Count == 0) && (objEventArgs.UDEF_CODE == "ACTIVETAB")) {
			//[NOT-FOUND]
			return _Entity;
		}
		else if (PORMITMEntitys.Count == 0) {
			//[NOT-FOUND]
			if (objEventArgs.UDEF_CODE == "CANCEL") {
				_Entity.DATA_STATUS_CODE = "Verified";
			}

			return _Entity;
		}

		// Only the first row is used, and the sort order chosen above decides which row that is.
		PORMITMEntity objEntity = PORMITMEntitys[0];

		//[출력-이전]
		_Entity.PO_NO = objEntity.PO_NO;
		_Entity.PO_DMI = objEntity.PO_DMI;
		_Entity.MITEM_NAME01 = objEntity.MITEM_NAME01;
		_Entity.MITEM_NAME02 = objEntity.MITEM_NAME02;
		_Entity.MITEM_AMT = objEntity.MITEM_AMT;
		
		//[Common-Column]
		_Entity.UZADD_DATE = _Convert.ToDateTimeString(objEntity.ZADD_DATE);
		_Entity.UZADD_USER = objEntity.ZADD_USER;
		_Entity.UZCHG_DATE = _Convert.ToDateTimeString(objEntity.ZCHG_DATE);
		_Entity.UZCHG_USER = objEntity.ZCHG_USER;
		
		_Entity.USECURITY_CODE1 = objEntity.ZSECURITY_CODE1;
		_Entity.USECURITY_CODE2 = objEntity.ZSECURITY_CODE2;
		_Entity.USECURITY_CODE3 = objEntity.ZSECURITY_CODE3;
		_Entity.USECURITY_CODE4 = objEntity.ZSECURITY_CODE4;
		_Entity.USECURITY_CODE5 = objEntity.ZSECURITY_CODE5;
		_Entity.USECURITY_CODE6 = objEntity.ZSECURITY_CODE6;

		_Entity.DATA_STATUS_CODE = "Verified";

		return _Entity;
	}

	/// <summary>
	/// Runs the right check, then Verify with ADDNEW. It then takes a new key, rejects a key that
	/// already exists, stamps the creator and security codes, and saves the row.
	/// </summary>
	public UID02808CE AddNew(UID02808CE _Entity)
	{
		//[권한체크]
		if (!_DocsPermission.AccessRight("UID02808C", this.ZZLOGON_ID, "ADDNEW")) // UID_CODE, LOGON_ID, ROLE_CODE
		{
			_Entity.Exceptions.Add(new LogisticException("UID02808C", "NotAddnewRight", ""));
			return _Entity;
		}

		//[상태체크]
		_Entity.ATVT_CODE = "ADDNEW";
		_Entity = Verify(_Entity);
		if (_Entity.Exceptions.Count > 0) return _Entity;

		//[삽입]
		PORMITMEntity objEntity = new PORMITMEntity();

		//[번호채번]
		ZZHDKeyLib ZZHDKeyLib = new ZZHDKeyLib();
		ZZHDKeyLib.Trans = this.Trans;
		ZZHDKeyLib.PREFIX_CODE = "UID02808C"; // 채번코드
		// Process produces DT_NO for this prefix. It replaces any PO_DMI the caller supplied.
		ZZHDKeyLib.Process();
		_Entity.PO_DMI = ZZHDKeyLib.DT_NO;
		objEntity.PO_DMI = _Entity.PO_DMI;
		// Loads the row by its key into objEntity. Verified is true if a row already exists, and
		// that case is reported as DataExist.
		Trans.RetrieveEntity(objEntity);

		if (objEntity.Verified) {
			_Entity.Exceptions.Add(new LogisticException("PO_DMI", "DataExist", _Entity.PO_DMI));
			return _Entity;
		}

		//[부가정보]
		objEntity.ZADD_DATE = DateTime.Now;
		objEntity.ZADD_USER = this.ZZLOGON_ID;

		//[권한반영]
		_DataPermission.TABLE_NAME  = "PORMITM";
		_DataPermission.DataAccessRight();	// Access Right Condiftion Default

		objEntity.ZSECURITY_CODE1 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE1");
		objEntity.ZSECURITY_CODE2 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE2");
		objEntity.ZSECURITY_CODE3 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE3");
		objEntity.ZSECURITY_CODE4 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE4");
		objEntity.ZSECURITY_CODE5 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE5");
		objEntity.ZSECURITY_CODE6 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE6");
		objEntity.ZSECURITY_RIGHT = _DataPermission.ACCESS_AUTH.getInteger("SECURITY_RIGHT");

		//[Common-Column]
		_Entity.UZADD_DATE = _Convert.ToDateTimeString(objEntity.ZADD_DATE);
		_Entity.UZADD_USER = objEntity.ZADD_USER;
		_Entity.UZCHG_DATE = _Convert.ToDateTimeString(objEntity.ZCHG_DATE);
		_Entity.UZCHG_USER = objEntity.ZCHG_USER;
		
		_Entity.USECURITY_CODE1 = objEntity.ZSECURITY_CODE1;
		_Entity.USECURITY_CODE2 = objEntity.ZSECURITY_CODE2;
		_Entity.USECURITY_CODE3 = objEntity.ZSECURITY_CODE3;
		_Entity.USECURITY_CODE4 = objEntity.ZSECURITY_CODE4;
		_Entity.USECURITY_CODE5 = objEntity.ZSECURITY_CODE5;
		_Entity.USECURITY_CODE6 = objEntity.ZSECURITY_CODE6;
		
		//[INSERT]
		objEntity.PO_NO             = _Entity.PO_NO;
		objEntity.PO_DMI            = _Entity.PO_DMI;
		objEntity.MITEM_NAME01      = _Entity.MITEM_NAME01;
		objEntity.MITEM_NAME02      = _Entity.MITEM_NAME02;
		objEntity.MITEM_AMT         = _Entity.MITEM_AMT;

		// Saves only after every key, data and stamp field has been set on objEntity.
		Trans.SaveChanges(objEntity);

		//[최종-처리완료 상태라벨]
		_Entity.DATA_STATUS_CODE = "Verified";

		return _Entity;
	}

	public UID02808CE Update(UID02808CE _Entity)
	{
		//[권한체크]
		if (!_DocsPermission.AccessRight("UID02808C", this.ZZLOGON_ID, "UPDATE")) // UID_CODE, LOGON_ID, ROLE_CODE
		{
			_Entity.Exceptions.Add(new LogisticException("UID02808C", "NotUpdateRight", ""));
			return _Entity;
		}
		
		//[상태체크]
		_Entity.ATVT_CODE = "UPDATE";
		// A missing key is recorded but Verify still runs, so all missing fields are gathered
		// before the method returns.
		if (_Entity.PO_DMI == "") {
			_Entity.Exceptions.Add(new LogisticException("PO_DMI", "DataMiss", ""));
		}
		
		_Entity = Verify(_Entity);
		if (_Entity.Exceptions.Count > 0) return _Entity;

		//[갱신]
		objRetrieveEntity = new CriteriaRetrieve(typeof(PORMITMEntity));
		objCondition = objRetrieveEntity.NewCondition();
		objCondition.Equals("PO_DMI", _Entity.PO_DMI);
		// UpdateCondition limits the match to rows this user may change. A row outside that limit
		// is treated as not found and reported as DataNotFd, the same as a missing row.
		_DataPermission.UpdateCondition(objCondition);

		EntityObject objEntityObject = Trans.RetrieveEntity(objRetrieveEntity);
		if(objEntityObject != null)
		{
			PORMITMEntity objEntity = (PORMITMEntity)objEntityObject;

			if(objEntity.Verified)
			{
				//[부가정보]
				objEntity.ZCHG_DATE = DateTime.Now;
				objEntity.ZCHG_USER = this.ZZLOGON_ID;

				//[상태갱신]
				objEntity.PO_NO = _Entity.PO_NO;
				objEntity.PO_DMI = _Entity.PO_DMI;
				objEntity.MITEM_NAME01 = _Entity.MITEM_NAME01;
				objEntity.MITEM_NAME02 = _Entity.MITEM_NAME02;
				objEntity.MITEM_AMT = _Entity.MITEM_AMT;

				// The row is saved before the common columns are copied, so UZCHG_DATE and
				// UZCHG_USER reflect the new stamp.
				Trans.SaveChanges(objEntity);

				//[Common-Column]
				_Entity.UZADD_DATE = _Convert.ToDateTimeString(objEntity.ZADD_DATE);
				_Entity.UZADD_USER = objEntity.ZADD_USER;
				_Entity.UZCHG_DATE = _Convert.ToDateTimeString(objEntity.ZCHG_DATE);
				_Entity.UZCHG_USER = objEntity.ZCHG_USER;
				
				_Entity.USECURITY_CODE1 = objEntity.ZSECURITY_CODE1;
				_Entity.USECURITY_CODE2 = objEntity.ZSECURITY_CODE2;
				_Entity.USECURITY_CODE3 = objEntity.ZSECURITY_CODE3;
				_Entity.USECURITY_CODE4 = objEntity.ZSECURITY_CODE4;
				_Entity.USECURITY_CODE5 = objEntity.ZSECURITY_CODE5;
				_Entity.USECURITY_CODE6 = objEntity.ZSECURITY_CODE6;
				
				//[최종-처리완료 상태라벨]
				_Entity.DATA_STATUS_CODE = "Verified";
			}
			else
			{
				_Entity.Exceptions.Add(new LogisticException("PO_DMI", "DataNotFd", ""));
			}
		}
		else
		{
			_Entity.Exceptions.Add(new LogisticException("PO_DMI", "DataNotFd", ""));
		}

		return _Entity;
	}

	public UID02808CE Delete(UID02808CE _Entity)
	{
		//[권한체크]
		if (!_DocsPermission.AccessRight("UID02808C", this.ZZLOGON_ID, "DELETE")) // UID_CODE, LOGON_ID, ROLE_CODE
		{
			_Entity.Exceptions.Add(new LogisticException("UID02808C", "NotDeleteRight", ""));
			return _Entity;
		}
		
		//[상태체크]
		_Entity.ATVT_CODE = "DELETE";
		// Unlike Update, an empty key returns at once. Delete does not call Verify, so the
		// required-field checks are not applied here.
		if (_Entity.PO_DMI == "") {
			_Entity.Exceptions.Add(new LogisticException("PO_DMI", "DataMiss", ""));
			return _Entity;
		}

		//[발주H 상태체크]
		{
			CriteriaRetrieve objHDRetrieveEntity = new CriteriaRetrieve(typeof(PORHDTMEntity));
			objCondition = objHDRetrieveEntity.NewCondition();
			objCondition.Equals("PO_NO", _Entity.PO_NO);
			EntityObject objHDEntityObject = Trans.RetrieveEntity(objHDRetrieveEntity);
			if ((objHDEntityObject != null)) {
				PORHDTMEntity objEntity = (PORHDTMEntity)objHDEntityObject;
				
				ZZStatusCheck objStatusCheck = new ZZStatusCheck();
				objStatusCheck.Trans = this.Trans;

				if (!objStatusCheck.Validate("ODTP_CODE_DT", objEntity.ODTP_STATUS, _Entity.ATVT_CODE)) {
					throw new LogisticException("ODTP_STATUS", objStatusCheck.Caption, objEntity.ODTP_STATUS);
				}
			}
		}

		//[삭제]
		objRetrieveEntity = new CriteriaRetrieve(typeof(PORMITMEntity));
		objCondition = objRetrieveEntity.NewCondition();
		objCondition.Equals("PO_DMI", _Entity.PO_DMI);
		// DeleteCondition limits the match to rows this user may delete. Any other row is reported
		// as DataNotFd.
		_DataPermission.DeleteCondition(objCondition);

		EntityObject objEntityObject = Trans.RetrieveEntity(objRetrieveEntity);
		if(objEntityObject != null)
		{
			if(objEntityObject.Verified)
			{
				Trans.DeleteEntity(objEntityObject);
			}
			else
			{
				_Entity.Exceptions.Add(new LogisticException("PO_DMI", "DataNotFd", ""));
				return _Entity;
			}
		}
		else
		{
			_Entity.Exceptions.Add(new LogisticException("PO_DMI", "DataNotFd", ""));
		}

		return _Entity;
	}

	/// <summary>
	/// Returns the entity unchanged, whatever the event.
	/// </summary>
	public UID02808CE UserDefine(XEventArgs cMethod, UID02808CE _Entity)
	{
		return _Entity;
	}
}
}
