/*
 * Builds and renders one web screen for PORMITM rows, with an input form above a paged grid.
 * OnInit must run first: it reads the request status bag, looks up the logon ID and language from
 * the live block, and creates the shared Trans and panels. It then registers on one window a
 * lookup, the form's fixed, custom-defined and permission-gated fields, and the grid. setValue
 * moves posted control text into the entity, and getValue copies the entity back onto the controls
 * and the panels. Render builds the toolbar, filters the grid by a key from another panel and by
 * the quick lookup, then writes the window.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Collections.Generic;
using Dot.StreamObject;
using Ixlelin.Framework;
using Ixlelin.Framework.Util;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Business;

namespace Ixlelin.UserPanel
{
	/// <summary>
	/// Holds one UID02808CE entity plus a control for each of its columns; callers exchange the
	/// entity through the Entity property.
	/// </summary>
	public class UID02808CV
	{
		/// <summary>
		/// Used as the source tag in ZZTrace calls.
		/// </summary>
		private const string ZFILE_NAME = "UID02808CV";
		/// <summary>
		/// Passed to the grid as ZZMUKI_EDITION in OnInit.
		/// </summary>
		private const string IXLELIN_EDITION = "MIN";
		/// <summary>
		/// Created only in OnInit; every field control, fixed or custom, is registered on it before
		/// it is added to the window.
		/// </summary>
		private XForm oXForm;
		/// <summary>
		/// Replaced in OnInit by the panels built by dbTab; getValue and Render write into
		/// whichever instance is current here.
		/// </summary>
		private WebPanels objWebPanels = new WebPanels();
		private XEventArgs objXEventArgs = new XEventArgs();
		/// <summary>
		/// Public so callers can add exceptions before Render, which hands this same list to the
		/// window.
		/// </summary>
		public List<LogisticException> Exceptions = new List<LogisticException>();
		private ZZDocsPermission _DocsPermission = new ZZDocsPermission();
		private string _ATVT_CODE = "";
		/// <summary>
		/// The screen key used for captions, permission checks, buttons and the custom-field and
		/// dependency lookups.
		/// </summary>
		private string UID_CODE = "UID02808C";
		private string _DbName = "";
		/// <summary>
		/// Null until OnInit creates it from DbName; almost every helper object receives this same
		/// instance.
		/// </summary>
		private StreamContext Trans = null;
		/// <summary>
		/// Request status bag, loaded from the HttpContext in OnInit; setValue reads its
		/// "IsPostBack" entry and Render writes the view codes back into it.
		/// </summary>
		private XStatus _STATUS_DATA = new XStatus();
		private WebLookup _WebLookup = new WebLookup();
		private WebOption _WebOption = new WebOption();
		private Window oWindow = new Window();
		private WebBTNS objWebBTNS = new WebBTNS();
		private WebCellsPanel _WebCellsPanel = new WebCellsPanel();
		/// <summary>
		/// Collects the controls built from custom-field rows in OnInit, in the order the rows
		/// arrive.
		/// </summary>
		private List<AComponent> _ZZCDFElect = new List<AComponent>();
		/// <summary>
		/// Exposed through DATA_STATUS_CODE; the toolbars in Render read the entity's
		/// DATA_STATUS_CODE instead of this field.
		/// </summary>
		private string _DATA_STATUS_CODE = "NONE";
		private string _LOGON_LANG = "";
		private string _ZZLiveBlock = "";
		private string _ZZEventOpts = "";
		private string _ZZVIEW_STATUS_CODE = "";
		private string _ZZVIEW_STAGEU_CODE = "";
		private string _ZZEventStatus = "";
		private string _ZZEventStage = "";
		private string _ZZEventArgs = "";
		private string _ZZLOGON_ID = "";
		private XConvert _Convert = new XConvert();
		private ZZCaptions _Captions = new ZZCaptions();
		private UID02808CE _UID02808CEntity = new UID02808CE();

		/// <summary>
		/// The text and float boxes are read by setValue and written by getValue; the captions
		/// below show read-only security and audit values.
		/// </summary>
		private WebTextBox objPORMITM_PO_NO = new WebTextBox();
		private WebTextBox objPORMITM_PO_DMI = new WebTextBox();
		/// <summary>
		/// These caption controls are filled by getValue but only registered on the form when the
		/// logon passes the SECURITY_CODE access check in OnInit.
		/// </summary>
		private WebCaption objPORMITM_USECURITY_CODE1 = new WebCaption();
		private WebCaption objPORMITM_USECURITY_CODE2 = new WebCaption();
		private WebCaption objPORMITM_USECURITY_CODE3 = new WebCaption();
		private WebCaption objPORMITM_USECURITY_CODE4 = new WebCaption();
		private WebCaption objPORMITM_USECURITY_CODE5 = new WebCaption();
		private WebCaption objPORMITM_USECURITY_CODE6 = new WebCaption();
		private WebCaption objPORMITM_UZADD_DATE = new WebCaption();
		private WebCaption objPORMITM_UZADD_USER = new WebCaption();
		private WebCaption objPORMITM_UZCHG_DATE = new WebCaption();
		private WebCaption objPORMITM_UZCHG_USER = new WebCaption();
		private WebCaption objPORMITM_USECURITY_RIGHT = new WebCaption();
		private WebCaption objPORMITM_USTAGE_CODE = new WebCaption();
		/// <summary>
		/// Index 102002 falls between PO_NO (102000) and PO_DMI (103000).
		/// </summary>
		private WebHideBox objDATA_VFS_UXDIR_CODE = new WebHideBox();
		/// <summary>
		/// Always registered, whatever the permission result, and always shows the fixed text
		/// "UID02808C".
		/// </summary>
		private WebCaption objPORMITM_XUID_CODE = new WebCaption();
		private WebTextBox objPORMITM_MITEM_NAME01 = new WebTextBox();
		private WebTextBox objPORMITM_MITEM_NAME02 = new WebTextBox();
		private WebFloatBox objPORMITM_MITEM_AMT = new WebFloatBox();
		
		
		public UID02808CV()
		{
		}

		/// <summary>
		/// Copies the form controls into the entity, so the controls must already hold the posted
		/// values when it is called.
		/// </summary>
		public void setValue()
		{
			_UID02808CEntity.PO_NO = _Convert.ToString(objPORMITM_PO_NO.Text);
			_UID02808CEntity.PO_DMI = _Convert.ToString(objPORMITM_PO_DMI.Text);
			
			// Only on a first load (empty IsPostBack) can a non-empty lnk_PORMITM_PO_DMI request
			// value replace the text box value; on a postback the text box value stands.
			if (_STATUS_DATA["IsPostBack"]=="")
			{
				if (ZZGeneral.XRequest("lnk_PORMITM_PO_DMI")!="")
				{
					_UID02808CEntity.PO_DMI = ZZGeneral.XRequest("lnk_PORMITM_PO_DMI");
				}
			}
			
			_UID02808CEntity.MITEM_NAME01 = _Convert.ToString(objPORMITM_MITEM_NAME01.Text);
			_UID02808CEntity.MITEM_NAME02 = _Convert.ToString(objPORMITM_MITEM_NAME02.Text);
			// The amount is the only column converted to decimal.
			_UID02808CEntity.MITEM_AMT = _Convert.ToDecimal(objPORMITM_MITEM_AMT.Text);
		}

		/// <summary>
		/// Copies the entity onto the controls; also stores PO_DMI in panel "UID02808C" under
		/// "XPO_DMI" so other readers of the panels see the current key.
		/// </summary>
		public void getValue()
		{
			objWebPanels["UID02808C","XPO_DMI"] = _Convert.ToString(_UID02808CEntity.PO_DMI);
			objPORMITM_PO_NO.Text = _Convert.ToString(_UID02808CEntity.PO_NO);
			objPORMITM_PO_DMI.Text = _Convert.ToString(_UID02808CEntity.PO_DMI);
			objPORMITM_MITEM_NAME01.Text = _Convert.ToString(_UID02808CEntity.MITEM_NAME01);
			objPORMITM_MITEM_NAME02.Text = _Convert.ToString(_UID02808CEntity.MITEM_NAME02);
			objPORMITM_MITEM_AMT.Text = _Convert.ToString(_UID02808CEntity.MITEM_AMT);
			// The security and audit captions take the entity values directly without _Convert;
			// USECURITY_RIGHT needs ToString because it is not a string.
			objPORMITM_USECURITY_CODE1.Text = _UID02808CEntity.USECURITY_CODE1;
			objPORMITM_USECURITY_CODE2.Text = _UID02808CEntity.USECURITY_CODE2;
			objPORMITM_USECURITY_CODE3.Text = _UID02808CEntity.USECURITY_CODE3;
			objPORMITM_USECURITY_CODE4.Text = _UID02808CEntity.USECURITY_CODE4;
			objPORMITM_USECURITY_CODE5.Text = _UID02808CEntity.USECURITY_CODE5;
			objPORMITM_USECURITY_CODE6.Text = _UID02808CEntity.USECURITY_CODE6;
			objPORMITM_USECURITY_RIGHT.Text = _UID02808CEntity.USECURITY_RIGHT.ToString();
			objPORMITM_UZADD_DATE.Text = _UID02808CEntity.UZADD_DATE;
			objPORMITM_UZADD_USER.Text = _UID02808CEntity.UZADD_USER;
			objPORMITM_UZCHG_DATE.Text = _UID02808CEntity.UZCHG_DATE;
			objPORMITM_UZCHG_USER.Text = _UID02808CEntity.UZCHG_USER;
		}

		/// <summary>
		/// Order matters: the status bag must load first because it supplies ZZLiveBlock for the
		/// logon lookup, and Trans must exist before any helper is given it.
		/// </summary>
		public void OnInit( HttpContext objHttpContext)
		{
			UID_CODE = "UID02808C";
			DbName = ZZGeneral.DbName();
			_STATUS_DATA.OnInit(objHttpContext);
			_STATUS_DATA["ZZXUID_CODE"] = UID_CODE;
			// The same query code is given to the grid's USQL_CODE further down.
			_STATUS_DATA["ZZUSQL_CODE"] = "QID02808C";
			ZZEventOpts = _STATUS_DATA["ZZEventOpts"];
			ZZLiveBlock = _STATUS_DATA["ZZLiveBlock"];
			LOGON_LANG = _STATUS_DATA["LOGON_LANG"];
			ZZEventStatus = _STATUS_DATA["ZZEventStatus"];
			ZZEventStage = _STATUS_DATA["ZZEventStage"];
			ZZEventArgs = _STATUS_DATA["ZZEventArgs"];
			ZZVIEW_STATUS_CODE = _STATUS_DATA["ZZVIEW_STATUS_CODE"];
			ZZVIEW_STAGEU_CODE = _STATUS_DATA["ZZVIEW_STAGEU_CODE"];
			Trans = new StreamContext(DbName);
			ZZTrace.Debug(ZFILE_NAME,"...123456...---"+ZZLiveBlock);
			XLiveManagement objXLiveManagement = XLiveManagement.getInstance();
			objXLiveManagement.DbName = DbName;
			ZZLOGON_ID = objXLiveManagement[ZZLiveBlock].getValue("LOGON_ID");
			// The language stored in the live block is used only when the status bag gave an empty
			// one.
			if (LOGON_LANG=="")
			{
				LOGON_LANG = objXLiveManagement[ZZLiveBlock].getValue("LOGON_LANG");
			}
			_Convert.ZZLiveBlock = ZZLiveBlock;
			_Convert.Trans = Trans;
			// A fresh caption set; LoadCaption must run before the first Caption call, which comes
			// with the lookup options below.
			_Captions = new ZZCaptions();
			_Captions.DbName = DbName;
			_DocsPermission.Trans = Trans;
			// dbTab builds the panels for this screen; they replace objWebPanels, so panels
			// assigned through ZZPanels before OnInit are discarded.
			dbTab _dbTab = new dbTab();
			_dbTab.UID_CODE = UID_CODE;
			_dbTab.Trans = Trans;
			_dbTab.Create();
			objWebPanels = _dbTab.Panels;
			oWindow.AddPanels(objWebPanels);
			oWindow.Trans = Trans;
			oWindow.ZZLiveBlock = ZZLiveBlock;
			oWindow.LOGON_LANG = LOGON_LANG;
			ZZSetting objZZSetting = new ZZSetting();
			objZZSetting.Trans = Trans;
			_Captions.LoadCaption();
			_WebOption.Name = "Txt_Quick_Field";
			_WebOption.STATUS_CODE = "VIEW";
			_WebOption.VIEW_STATUS_CODE = "VIEW";
			// With setting ZZLOOKUP_ANY_COLUMN (default "YES") the "any column" choice is listed
			// first among the lookup options.
			bool blnZZLOOKUP_ANY_COLUMN = objZZSetting.getBoolean("ZZLOOKUP_ANY_COLUMN","YES");
			if (blnZZLOOKUP_ANY_COLUMN)
			{
				_WebOption.Add("ZZLOOKUP_ANY_COLUMN",_Captions.Caption(UID_CODE,"lbl_ZZLOOKUP_ANY_COLUMN"));
			}
			// Option keys are "table.column" names; Render passes the chosen key straight to
			// AddXWhereClause.
			_WebOption.Add("PORMITM.PO_NO",_Captions.Caption(UID_CODE,"lbl_PO_NO"));
			_WebOption.Add("PORMITM.PO_DMI",_Captions.Caption(UID_CODE,"lbl_PO_DMI"));
			_WebOption.Add("PORMITM.MITEM_NAME01",_Captions.Caption(UID_CODE,"lbl_MITEM_NAME01"));
			_WebOption.Add("PORMITM.MITEM_NAME02",_Captions.Caption(UID_CODE,"lbl_MITEM_NAME02"));

			// The lookup shares the option list built above, so ZZWebOption and ZZLookup later
			// read the chosen column and the search text from these two objects.
			_WebLookup.UGET_CODE = "QDD02808C";
			_WebLookup.Trans = Trans;
			_WebLookup.DbName = DbName;
			_WebLookup.XWebOption = _WebOption;
			oWindow.AddLookUp(_WebLookup);
			XOption objXOption = new XOption();
			objXOption.UID_CODE = UID_CODE;
			objXOption.Trans = Trans;
			XDepend objXDepend = new XDepend();
			objXDepend.UID_CODE = UID_CODE;
			objXDepend.Trans = Trans;
			ZZCDF _ZZCDF = new ZZCDF();
			_ZZCDF.UID_CODE = UID_CODE;
			_ZZCDF.Trans = Trans;
			oXForm =  new XForm();
			oXForm.UID_CODE = UID_CODE;
			oXForm.DbName = DbName;
			// Each fixed field follows the same pattern; Index steps by 1000 from 102000 to
			// 106000, and only PO_NO, MITEM_NAME01 and MITEM_AMT are compulsory.
			objPORMITM_PO_NO.Name = "Txt_PORMITM_PO_NO";
			objPORMITM_PO_NO.OnBlurEvents = "";
			objPORMITM_PO_NO.Length = 12;
			objPORMITM_PO_NO.Height = 0;
			objPORMITM_PO_NO.Decimal_Point = 0;
			objPORMITM_PO_NO.STATUS_CODE = "";
			objPORMITM_PO_NO.Compulsory = true;
			objPORMITM_PO_NO.Caption = _Captions.Caption(UID_CODE,"lbl_PO_NO");
			objPORMITM_PO_NO.COLSPAN = 1;
			objPORMITM_PO_NO.ROWSPAN = 1;
			objPORMITM_PO_NO.Index = 102000;
			objPORMITM_PO_NO.NEW_LINE = true;
			objPORMITM_PO_NO.NEW_CELL = true;
			objPORMITM_PO_NO.LINE_REVEAL = false;
			oXForm.AddObject(objPORMITM_PO_NO);

			objPORMITM_PO_DMI.Name = "Txt_PORMITM_PO_DMI";
			objPORMITM_PO_DMI.OnBlurEvents = "";
			objPORMITM_PO_DMI.Length = 15;
			objPORMITM_PO_DMI.Height = 0;
			objPORMITM_PO_DMI.Decimal_Point = 0;
			// PO_DMI is hidden and optional, yet getValue still fills it and setValue still reads
			// it back.
			objPORMITM_PO_DMI.STATUS_CODE = "HIDDEN";
			objPORMITM_PO_DMI.Compulsory = false;
			objPORMITM_PO_DMI.Caption = _Captions.Caption(UID_CODE,"lbl_PO_DMI");
			objPORMITM_PO_DMI.COLSPAN = 1;
			objPORMITM_PO_DMI.ROWSPAN = 1;
			objPORMITM_PO_DMI.Index = 103000;
			objPORMITM_PO_DMI.NEW_LINE = true;
			objPORMITM_PO_DMI.NEW_CELL = true;
			objPORMITM_PO_DMI.LINE_REVEAL = false;
			oXForm.AddObject(objPORMITM_PO_DMI);

			objPORMITM_MITEM_NAME01.Name = "Txt_PORMITM_MITEM_NAME01";
			objPORMITM_MITEM_NAME01.OnBlurEvents = "";
			objPORMITM_MITEM_NAME01.Length = 30;
			objPORMITM_MITEM_NAME01.Height = 0;
			objPORMITM_MITEM_NAME01.Decimal_Point = 0;
			objPORMITM_MITEM_NAME01.STATUS_CODE = "ADDNEW,UPDATE";
			objPORMITM_MITEM_NAME01.Compulsory = true;
			objPORMITM_MITEM_NAME01.Caption = _Captions.Caption(UID_CODE,"lbl_MITEM_NAME01");
			objPORMITM_MITEM_NAME01.COLSPAN = 1;
			objPORMITM_MITEM_NAME01.ROWSPAN = 1;
			objPORMITM_MITEM_NAME01.Index = 104000;
			objPORMITM_MITEM_NAME01.NEW_LINE = true;
			objPORMITM_MITEM_NAME01.NEW_CELL = true;
			objPORMITM_MITEM_NAME01.LINE_REVEAL = false;
			oXForm.AddObject(objPORMITM_MITEM_NAME01);

			objPORMITM_MITEM_NAME02.Name = "Txt_PORMITM_MITEM_NAME02";
			objPORMITM_MITEM_NAME02.OnBlurEvents = "";
			objPORMITM_MITEM_NAME02.Length = 30;
			objPORMITM_MITEM_NAME02.Height = 0;
			objPORMITM_MITEM_NAME02.Decimal_Point = 0;
			objPORMITM_MITEM_NAME02.STATUS_CODE = "ADDNEW,UPDATE";
			objPORMITM_MITEM_NAME02.Compulsory = false;
			objPORMITM_MITEM_NAME02.Caption = _Captions.Caption(UID_CODE,"lbl_MITEM_NAME02");
			objPORMITM_MITEM_NAME02.COLSPAN = 1;
			objPORMITM_MITEM_NAME02.ROWSPAN = 1;
			objPORMITM_MITEM_NAME02.Index = 105000;
			objPORMITM_MITEM_NAME02.NEW_LINE = true;
			objPORMITM_MITEM_NAME02.NEW_CELL = true;
			objPORMITM_MITEM_NAME02.LINE_REVEAL = false;
			oXForm.AddObject(objPORMITM_MITEM_NAME02);

			objPORMITM_MITEM_AMT.Name = "Txt_PORMITM_MITEM_AMT";
			objPORMITM_MITEM_AMT.OnBlurEvents = "";
			objPORMITM_MITEM_AMT.Length = 18;
			objPORMITM_MITEM_AMT.Height = 0;
			// The amount is the only fixed field with two decimal places.
			objPORMITM_MITEM_AMT.Decimal_Point = 2;
			objPORMITM_MITEM_AMT.STATUS_CODE = "ADDNEW,UPDATE";
			objPORMITM_MITEM_AMT.Compulsory = true;
			objPORMITM_MITEM_AMT.Caption = _Captions.Caption(UID_CODE,"lbl_MITEM_AMT");
			objPORMITM_MITEM_AMT.COLSPAN = 1;
			objPORMITM_MITEM_AMT.ROWSPAN = 1;
			objPORMITM_MITEM_AMT.Index = 106000;
			objPORMITM_MITEM_AMT.NEW_LINE = true;
			objPORMITM_MITEM_AMT.NEW_CELL = true;
			objPORMITM_MITEM_AMT.LINE_REVEAL = false;
			oXForm.AddObject(objPORMITM_MITEM_AMT);

			// Each custom-field row becomes a control: CDF_TP_CODE "D" gives a date box, "L" a
			// check box, "N" a float box and anything else a text box.
			_ZZCDF.Process();
			foreach( VContexts objVContexts  in _ZZCDF.ZZCDFS)
			{
				AComponent objCDF;
				if (objVContexts.getValue("CDF_TP_CODE") == "D")
				{
					objCDF= new WebDateBox();
				}
				else if (objVContexts.getValue("CDF_TP_CODE") == "L")
				{
					objCDF= new WebCheckBox();
				}
				else if (objVContexts.getValue("CDF_TP_CODE") == "N")
				{
					objCDF= new WebFloatBox();
				}
				else
				{
					objCDF= new WebTextBox();
				}
				// For example, CDF_CODE "X1" yields the control name "Txt_CDF_X1".
				objCDF.Name = "Txt_CDF_" + objVContexts.getValue("CDF_CODE");
				objCDF.Length = objVContexts.getInteger("CDF_LENGTH");
				objCDF.Height = 1;
				objCDF.Decimal_Point = objVContexts.getInteger("DECIMAL_POINT");
				objCDF.STATUS_CODE = objVContexts.getValue("STATUS_CODE");
				objCDF.Compulsory = !objVContexts.getBoolean("COLUMN_NULLABLE");//NULL 是否要顯示星號
				// A row with a LABEL_ID gets a translated caption; otherwise its CDF_NAME01 text
				// is used as-is.
				if (objVContexts.getValue("LABEL_ID") != "")
				{
					objCDF.Caption = _Captions.Caption(UID_CODE,objVContexts.getValue("LABEL_ID"));
				}
				else
				{
					objCDF.Caption = objVContexts.getValue("CDF_NAME01");
				}
				objCDF.COLSPAN = 1;
				objCDF.ROWSPAN = 1;
				// Index comes from ORDINAL, so custom fields sort among the fixed fields by that
				// number.
				objCDF.Index = objVContexts.getInteger("ORDINAL");
				objCDF.NEW_LINE = true;
				objCDF.NEW_CELL = true;
				objCDF.LINE_REVEAL = false;
				_ZZCDFElect.Add(objCDF);
				oXForm.AddObject(objCDF);
			}
			// The security and audit captions are registered with AuthObject only when the logon
			// has the SECURITY_CODE right for this screen; NEW_LINE is set true on the first of
			// each pair, and USTAGE_CODE explicitly false.
			if (_DocsPermission.AccessRight(UID_CODE,ZZLOGON_ID,"SECURITY_CODE"))
			{
				objPORMITM_USECURITY_CODE1.NEW_LINE = true;
				objPORMITM_USECURITY_CODE1.Name = "Txt_PORMITM_USECURITY_CODE1";
				objPORMITM_USECURITY_CODE1.Caption = _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE1");
				oXForm.AuthObject(objPORMITM_USECURITY_CODE1);
				objPORMITM_USECURITY_CODE2.Name = "Txt_PORMITM_USECURITY_CODE2";
				objPORMITM_USECURITY_CODE2.Caption = _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE2");
				oXForm.AuthObject(objPORMITM_USECURITY_CODE2);
				objPORMITM_USECURITY_CODE3.NEW_LINE = true;
				objPORMITM_USECURITY_CODE3.Name = "Txt_PORMITM_USECURITY_CODE3";
				objPORMITM_USECURITY_CODE3.Caption = _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE3");
				oXForm.AuthObject(objPORMITM_USECURITY_CODE3);
				objPORMITM_USECURITY_CODE4.Name = "Txt_PORMITM_USECURITY_CODE4";
				objPORMITM_USECURITY_CODE4.Caption = _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE4");
				oXForm.AuthObject(objPORMITM_USECURITY_CODE4);
				objPORMITM_USECURITY_CODE5.NEW_LINE = true;
				objPORMITM_USECURITY_CODE5.Name = "Txt_PORMITM_USECURITY_CODE5";
				objPORMITM_USECURITY_CODE5.Caption = _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE5");
				oXForm.AuthObject(objPORMITM_USECURITY_CODE5);
				objPORMITM_USECURITY_CODE6.Name = "Txt_PORMITM_USECURITY_CODE6";
				objPORMITM_USECURITY_CODE6.Caption = _Captions.Caption(UID_CODE,"lbl_USECURITY_CODE6");
				oXForm.AuthObject(objPORMITM_USECURITY_CODE6);
				objPORMITM_USECURITY_RIGHT.NEW_LINE = true;
				objPORMITM_USECURITY_RIGHT.Name = "Txt_PORMITM_USECURITY_RIGHT";
				objPORMITM_USECURITY_RIGHT.Caption = _Captions.Caption(UID_CODE,"lbl_USECURITY_RIGHT");
				oXForm.AuthObject(objPORMITM_USECURITY_RIGHT);
				objPORMITM_USTAGE_CODE.NEW_LINE = false;
				objPORMITM_USTAGE_CODE.Name = "Txt_PORMITM_USTAGE_CODE";
				objPORMITM_USTAGE_CODE.Caption = _Captions.Caption(UID_CODE,"lbl_USTAGE_CODE");
				oXForm.AuthObject(objPORMITM_USTAGE_CODE);
				objPORMITM_UZADD_DATE.NEW_LINE = true;
				objPORMITM_UZADD_DATE.Name = "Txt_PORMITM_UZADD_DATE";
				objPORMITM_UZADD_DATE.Caption = _Captions.Caption(UID_CODE,"lbl_UZADD_DATE");
				oXForm.AuthObject(objPORMITM_UZADD_DATE);
				objPORMITM_UZADD_USER.Name = "Txt_PORMITM_UZADD_USER";
				objPORMITM_UZADD_USER.Caption = _Captions.Caption(UID_CODE,"lbl_UZADD_USER");
				oXForm.AuthObject(objPORMITM_UZADD_USER);
				objPORMITM_UZCHG_DATE.NEW_LINE = true;
				objPORMITM_UZCHG_DATE.Name = "Txt_PORMITM_UZCHG_DATE";
				objPORMITM_UZCHG_DATE.Caption = _Captions.Caption(UID_CODE,"lbl_UZCHG_DATE");
				oXForm.AuthObject(objPORMITM_UZCHG_DATE);
				objPORMITM_UZCHG_USER.Name = "Txt_PORMITM_UZCHG_USER";
				objPORMITM_UZCHG_USER.Caption = _Captions.Caption(UID_CODE,"lbl_UZCHG_USER");
				oXForm.AuthObject(objPORMITM_UZCHG_USER);
			}
			// The hidden box is registered whether or not the permission check passed.
			objDATA_VFS_UXDIR_CODE.Name = "Txt_DATA_VFS_UXDIR_CODE";
			objDATA_VFS_UXDIR_CODE.Caption = _Captions.Caption(UID_CODE,"lbl_UXDIR_CODE");
			objDATA_VFS_UXDIR_CODE.NEW_CELL = true;
			objDATA_VFS_UXDIR_CODE.NEW_LINE = true;
			objDATA_VFS_UXDIR_CODE.Index = 102002;
			objDATA_VFS_UXDIR_CODE.STATUS_CODE = "HIDDEN";
			oXForm.AddObject(objDATA_VFS_UXDIR_CODE);
			objPORMITM_XUID_CODE.NEW_LINE = true;
			objPORMITM_XUID_CODE.Name = "Txt_PORMITM_XUID_CODE";
			objPORMITM_XUID_CODE.Caption = _Captions.Caption(UID_CODE,"lbl_XUID_CODE");
			objPORMITM_XUID_CODE.Text = "UID02808C";
			oXForm.AuthObject(objPORMITM_XUID_CODE);

			_Captions.Caption(UID_CODE,"lbl_XUID_CODE");
			// Dependencies are processed after every control is on the form, and only then is the
			// form added to the window.
			objXDepend.Process();
			oXForm.AddXDepend(objXDepend.Depends);
			oWindow.AddWebForm(oXForm);
			// The grid shows 15 rows per page and is initialised before WxfLook_Up is set.
			_WebCellsPanel.ZZMUKI_EDITION = IXLELIN_EDITION;
			_WebCellsPanel.Name = "Wxf";
			_WebCellsPanel.UID_CODE = UID_CODE;
			_WebCellsPanel.USQL_CODE = "QID02808C";
			_WebCellsPanel.STATUS_CODE = "VIEW";
			_WebCellsPanel.IsRender = true;
			_WebCellsPanel.DbName = DbName;
			_WebCellsPanel.PageSize = 15;
			_WebCellsPanel.OnInit(objHttpContext);
			_WebCellsPanel.WxfLook_Up = true;
			if (_WebCellsPanel.USQL_CODE != "")
			{
				oWindow.AddWxfPanel(_WebCellsPanel);
			}
			oWindow.DbName = DbName;
			// The window is initialised last, after its panels, lookup, form and grid are all
			// registered.
			oWindow.OnInit(objHttpContext);
		}

		/// <summary>
		/// Builds the toolbar, pushes view status and stage into panels, status bag, window and
		/// grid, adds the grid filters, then renders the window.
		/// </summary>
		public void Render(HtmlTextWriter objTextWriter)
		{
			// The grid's view status and the stage code are stored in this screen's panel before
			// the toolbar is built.
			objWebPanels.setValue("UID02808C","view_status",_WebCellsPanel.VIEW_STATUS);
			objWebPanels["UID02808C", "stage"] = ZZVIEW_STAGEU_CODE;
			
			// Buttons are chosen by the entity's DATA_STATUS_CODE; this toolbar's buttons are the
			// set added to the window.
			dbToolbar _dbToolbar = new dbToolbar();
			_dbToolbar.BTNS_CODE = "BASIC;";
			
			_dbToolbar.UID_CODE = UID_CODE;
			_dbToolbar.Trans = Trans;
			
			_dbToolbar.DATA_STATUS_CODE = _UID02808CEntity.DATA_STATUS_CODE;
			_dbToolbar.Process();
			objWebBTNS = _dbToolbar.XWebBTNS;
			ZZBTNS _ZZBTNS = new ZZBTNS();
			_ZZBTNS.BTNS_CODE = "UID02808C_FUNS;Basic_VFS";
			_ZZBTNS.UID_CODE=UID_CODE;
			_ZZBTNS.BTN_CLASS_CODE = "FUNS";
			_ZZBTNS.Trans = Trans;
			
			_ZZBTNS.DATA_STATUS_CODE = _UID02808CEntity.DATA_STATUS_CODE;
			_ZZBTNS.Process();
			if (_ZZBTNS.BTNS != null)
			{
			}
			ZZBTNS _ZZBTNS2 = new ZZBTNS();
			_ZZBTNS2.BTNS_CODE = "ADVANCE;UID02808C";
			_ZZBTNS2.UID_CODE=UID_CODE;
			_ZZBTNS2.BTN_CLASS_CODE = "PRINT";
			_ZZBTNS2.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
			_ZZBTNS2.Trans = Trans;
			_ZZBTNS2.DATA_STATUS_CODE = _UID02808CEntity.DATA_STATUS_CODE;
			_ZZBTNS2.Process();
			if (_ZZBTNS2.BTNS != null)
			{
			}
			oWindow.AddToolBar(objWebBTNS);
			// The stage caption shows the view stage, and both view codes are written back to the
			// status bag so the window state carries them.
			objPORMITM_USTAGE_CODE.Text = ZZVIEW_STAGEU_CODE;
			_STATUS_DATA["ZZVIEW_STATUS_CODE"] = ZZVIEW_STATUS_CODE;
			_STATUS_DATA["ZZVIEW_STAGEU_CODE"] = ZZVIEW_STAGEU_CODE;
			oWindow.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
			oWindow.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
			_WebCellsPanel.Trans = Trans;
			_WebCellsPanel.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
			_WebCellsPanel.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
			_WebCellsPanel.ZZEventArgs = ZZEventArgs;
			// The entity's PK_DATA is passed to the grid as its pointer value.
			_WebCellsPanel.Pointer_Value = _UID02808CEntity.PK_DATA;
			
			if (_WebCellsPanel.USQL_CODE != "")
			{

				// Grid rows are limited to those whose PORMITM.PO_NO equals "XPO_NO" in panel
				// "UID02808A".
				_WebCellsPanel.AddSimpleWhereClause("PORMITM","PO_NO",objWebPanels["UID02808A","XPO_NO"]); 
			
				// The quick lookup applies only when both the option and the search text are
				// non-empty.
				if ((_WebOption.Text != "") && (_WebLookup.Text != ""))
				{
					string strXWhere = "";
					strXWhere+=";PORMITM.PO_NO";
					strXWhere+=";PORMITM.PO_DMI";
					strXWhere+=";PORMITM.MITEM_NAME01";
					strXWhere+=";PORMITM.MITEM_NAME02";
					ZZTrace.Error(ZFILE_NAME,"lookup_xxxxxx"+_WebOption.Text);
					// Three cases: option text containing ";" is a column list searched in
					// any-column mode; exactly "ZZLOOKUP_ANY_COLUMN" searches the four columns in
					// strXWhere (leading ";"); anything else is one column, e.g.
					// "PORMITM.MITEM_NAME01" with "abc" gives AddXWhereClause("",
					// "PORMITM.MITEM_NAME01", "abc").
					if (_WebOption.Text.IndexOf(";")>=0)
					{
						_WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", _WebOption.Text, _WebLookup.Text);
					}
					else if (_WebOption.Text=="ZZLOOKUP_ANY_COLUMN")
					{
						_WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", strXWhere, _WebLookup.Text);
					}
					else
					{
						_WebCellsPanel.AddXWhereClause("", _WebOption.Text, _WebLookup.Text);
					}
				}
			}
			// Processed only after every where clause has been added.
			_WebCellsPanel.Process();
			// The window receives the status bag and the public Exceptions list just before
			// rendering.
			oWindow.WindowsStatus = _STATUS_DATA;
			oWindow.UID_CODE = "UID02808C";
			oWindow.Template = "";
			oWindow.Trans = Trans;
			oWindow.Exceptions = Exceptions;
			oWindow.Render(objTextWriter);
		}

		

		/// <summary>
		/// Replacing the entity swaps the reference that setValue, getValue and Render use.
		/// </summary>
		public UID02808CE Entity
		{
			get
			{
				return _UID02808CEntity;
			}
			set
			{
				_UID02808CEntity = value;
			}
		}

		/// <summary>
		/// Render reads this text as the quick-lookup search value.
		/// </summary>
		public string ZZLookup
		{
			get
			{
				return _WebLookup.Text;
			}
			set
			{
				_WebLookup.Text = value;
			}
		}
		/// <summary>
		/// Render reads this text as the column key or column list for the quick lookup.
		/// </summary>
		public string ZZWebOption
		{
			get
			{
				return _WebOption.Text;
			}
			set
			{
				_WebOption.Text = value;
			}
		}
		/// <summary>
		/// getValue and Render write into the instance held here.
		/// </summary>
		public WebPanels ZZPanels
		{
			get
			{
				return objWebPanels;
			}
			set
			{
				this.objWebPanels = value;
			}
		}
		/// <summary>
		/// OnInit overwrites this with ZZGeneral.DbName(), so a value set before OnInit does not
		/// last.
		/// </summary>
		public string DbName
		{
			get
			{
				return this._DbName;
			}
			set
			{
				this._DbName = value;
			}
		}
		/// <summary>
		/// Set from the status bag in OnInit; used as the key into XLiveManagement and passed to
		/// the converter and window.
		/// </summary>
		public string ZZLiveBlock
		{
			get
			{
				return _ZZLiveBlock;
			}
			set
			{
				_ZZLiveBlock = value;
			}
		}
		/// <summary>
		/// Filled in OnInit and used for the SECURITY_CODE check; changing it later does not change
		/// which captions were registered.
		/// </summary>
		public string ZZLOGON_ID
		{
			get
			{
				return _ZZLOGON_ID;
			}
			set
			{
				_ZZLOGON_ID = value;
			}
		}
		public string ZZEventOpts
		{
			get
			{
				return _ZZEventOpts;
			}
			set
			{
				_ZZEventOpts = value;
			}
		}
		/// <summary>
		/// Read from the status bag in OnInit and written back to it in Render.
		/// </summary>
		public string ZZVIEW_STATUS_CODE
		{
			get
			{
				return _ZZVIEW_STATUS_CODE;
			}
			set
			{
				_ZZVIEW_STATUS_CODE = value;
			}
		}
		/// <summary>
		/// Read from the status bag in OnInit; Render shows it in the stage caption and gives it to
		/// the window and the grid.
		/// </summary>
		public string ZZVIEW_STAGEU_CODE
		{
			get
			{
				return _ZZVIEW_STAGEU_CODE;
			}
			set
			{
				_ZZVIEW_STAGEU_CODE = value;
			}
		}
		public string ZZEventStatus
		{
			get
			{
				return _ZZEventStatus;
			}
			set
			{
				_ZZEventStatus = value;
			}
		}


		public string ZZEventStage
		{
			get
			{
				return _ZZEventStage;
			}
			set
			{
				_ZZEventStage = value;
			}
		}
		public string ZZEventArgs
		{
			get
			{
				return _ZZEventArgs;
			}
			set
			{
				_ZZEventArgs = value;
			}
		} 

		public string LOGON_LANG
		{
			get
			{
				return _LOGON_LANG;
			}
			set
			{
				_LOGON_LANG = value;
			}
		}
		/// <summary>
		/// Only stored and returned.
		/// </summary>
		public string ATVT_CODE
		{
			get
			{
				return this._ATVT_CODE;
			}
			set
			{
				this._ATVT_CODE = value;
			}
		}
		/// <summary>
		/// Only stored and returned.
		/// </summary>
		public string DATA_STATUS_CODE
		{
			get
			{
				return _DATA_STATUS_CODE;
			}
			set
			{
				_DATA_STATUS_CODE = value;
			}
		}
	}
}
