/*
 * Runs one request for panel UID02808C by passing the view's entity through the UID02808CM model
 * and writing the result back. OnInit copies DbName, the event arguments and the view status from
 * the view. Process later uses that DbName to open a writable StreamContext, hands it to the model
 * and runs base.Process inside a try block. Each handler calls one model method. When the returned
 * entity has no exceptions, the handler commits and copies the entity and the event status and
 * stage into the view. The exception list is always passed to the view, and any thrown error rolls
 * the context back before it is closed in every case.
 */
using System;
using System.Web;
using System.Web.UI;

using Dot.StreamObject;

using Ixlelin.Framework;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.View;

using Ixlelin.Framework.UI;
using Ixlelin.Framework.Util;

namespace Ixlelin.UserPanel
{
    public class UID02808CUI : BaseAction
    {
        /// <summary>
        /// Used as the tag on every trace call in this class.
        /// </summary>
        private const string ZFILE_NAME = "UID02808CC";
        private const string IXLELIN_EDITION = "MIN";

        /// <summary>
        /// One instance is shared by OnRetrieve and OnUserDef, so values set by one call stay in it
        /// for the life of this object.
        /// </summary>
        private XEventArgs _XEventArgs = new XEventArgs();

        private UID02808CM _UID02808CM = new UID02808CM();

        private WebLookup objWebLookup = new WebLookup();
        private WebOption objWebOption = new WebOption();
        private WebCellsPanel oWebWxfPanel = new WebCellsPanel();
        private ZZCaptions _Captions = new ZZCaptions();

        private UID02808CV _UID02808CV = new UID02808CV();

        public UID02808CUI()
        {
        }

        public override void OnRetrieve(string cDefined_Code)
        {
            _XEventArgs.UDEF_CODE = cDefined_Code;

            UID02808CE oUID02808CE = _UID02808CV.Entity;

            if (cDefined_Code == "LOOKUP")
            {
                // Three cases: an empty option searches PO_DMI, "ZZLOOKUP_ANY_COLUMN" searches a
                // list of four columns, and any other option is used as the column name. Each case
                // saves the lookup text and column under "UID02808C" so that ACTIVETAB can restore
                // them.
                if (_UID02808CV.ZZWebOption != "")
                {
                    if (_UID02808CV.ZZWebOption != "ZZLOOKUP_ANY_COLUMN")
                    {
                        _XEventArgs.Data["LOOKUP_DATA"] = _UID02808CV.ZZLookup;
                        _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = _UID02808CV.ZZWebOption;
                        _UID02808CV.ZZPanels["UID02808C", "lookup"] = _UID02808CV.ZZLookup;
                        _UID02808CV.ZZPanels["UID02808C", "column"] = _UID02808CV.ZZWebOption;
                    }
                    else
                    {
                        // The string ends as
                        // ";PORMITM.PO_NO;PORMITM.PO_DMI;PORMITM.MITEM_NAME01;PORMITM.MITEM_NAME02",
                        // with a leading semicolon.
                        string columnname = "";
                        columnname += ";PORMITM.PO_NO";
                        columnname += ";PORMITM.PO_DMI";
                        columnname += ";PORMITM.MITEM_NAME01";
                        columnname += ";PORMITM.MITEM_NAME02";

                        _XEventArgs.Data["LOOKUP_DATA"] = _UID02808CV.ZZLookup;
                        _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = columnname;
                        _UID02808CV.ZZPanels["UID02808C", "lookup"] = _UID02808CV.ZZLookup;
                        // The marker is saved instead of the expanded list, so a later ACTIVETAB
                        // puts the option value back into ZZWebOption.
                        _UID02808CV.ZZPanels["UID02808C", "column"] = "ZZLOOKUP_ANY_COLUMN";
                    }
                }
                else
                {
                    _XEventArgs.Data["LOOKUP_DATA"] = _UID02808CV.ZZLookup;
                    _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = "PO_DMI";
                    _UID02808CV.ZZPanels["UID02808C", "lookup"] = _UID02808CV.ZZLookup;
                    // ZZWebOption is empty in this branch, so the saved column is an empty string,
                    // not "PO_DMI".
                    _UID02808CV.ZZPanels["UID02808C", "column"] = _UID02808CV.ZZWebOption;
                }
            }
            else if (cDefined_Code == "PICKUP")
            {
                // Splits ZZEventOpts into pairs on '|' and '=' with Base64 decoding on, then takes
                // the value under the key PO_DMI.
                Spliter oSpliter = new Spliter(_UID02808CV.ZZEventOpts);
                oSpliter.Separator = '|';
                oSpliter.Separatorb = '=';
                oSpliter.DecodeBase64 = true;
                oSpliter.Split();

                oUID02808CE.PO_DMI = oSpliter["PO_DMI"];
            }
            else if (cDefined_Code == "ACTIVETAB")
            {
                // Restores the lookup text, column, stage and view status that an earlier LOOKUP
                // or event saved under "UID02808C".
                _UID02808CV.ZZLookup = _UID02808CV.ZZPanels["UID02808C", "lookup"];
                _UID02808CV.ZZWebOption = _UID02808CV.ZZPanels["UID02808C", "column"];
                _UID02808CV.ZZEventStage = _UID02808CV.ZZPanels["UID02808C", "stage"];
                oWebWxfPanel.VIEW_STATUS = _UID02808CV.ZZPanels.getVContexts("UID02808C", "view_status");

                oUID02808CE.PO_NO = _UID02808CV.ZZPanels["UID02808A", "XPO_NO"];
            }

            // Runs for every code, including unnamed ones such as "NEXT", and replaces any earlier
            // PO_NO with the value that panel UID02808A keeps under "XPO_NO".
            oUID02808CE.PO_NO = _UID02808CV.ZZPanels["UID02808A", "XPO_NO"];

            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE1 ");

            UID02808CE oUID02808CE2 = _UID02808CM.Retrieves(_XEventArgs, oUID02808CE);

            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + oUID02808CE2.DATA_STATUS_CODE);

            foreach (LogisticException msg in oUID02808CE2.Exceptions)
            {
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + msg.Name + " - " + msg.Logistic + " - " + msg.Refx);
            }

            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + oUID02808CE2.Exceptions.Count);

            ZZTrace.Debug(ZFILE_NAME, oUID02808CE2.PO_DMI);

            // Both branches act the same way: only a "Verified" result replaces the view's entity
            // and copies event status and stage into the view; otherwise the view keeps its
            // previous entity.
            if (cDefined_Code == "LOOKUP")
            {
                if (oUID02808CE2.DATA_STATUS_CODE == "Verified")
                {
                    _UID02808CV.Entity = oUID02808CE2;
                    _UID02808CV.ZZVIEW_STATUS_CODE = _UID02808CV.ZZEventStatus;
                    _UID02808CV.ZZVIEW_STAGEU_CODE = _UID02808CV.ZZEventStage;
                }
            }
            else
            {
                if (oUID02808CE2.DATA_STATUS_CODE == "Verified")
                {
                    _UID02808CV.Entity = oUID02808CE2;
                    _UID02808CV.ZZVIEW_STATUS_CODE = _UID02808CV.ZZEventStatus;
                    _UID02808CV.ZZVIEW_STAGEU_CODE = _UID02808CV.ZZEventStage;
                }
            }

            // Assigned whatever the status, so the view shows this retrieve's exceptions and drops
            // any earlier list.
            _UID02808CV.Exceptions = oUID02808CE2.Exceptions;
        }

        /// <summary>
        /// With exceptions present there is no commit and the view keeps its entity; the context is
        /// then closed by Process without a commit.
        /// </summary>
        public override void OnDefault()
        {
            UID02808CE oUID02808CE2 = _UID02808CM.Default(_UID02808CV.Entity);

            if (oUID02808CE2.Exceptions.Count == 0)
            {
                Trans.Commit();

                _UID02808CV.Entity = oUID02808CE2;
                _UID02808CV.ZZVIEW_STATUS_CODE = _UID02808CV.ZZEventStatus;
                _UID02808CV.ZZVIEW_STAGEU_CODE = _UID02808CV.ZZEventStage;
            }

            _UID02808CV.Exceptions = oUID02808CE2.Exceptions;
        }

        /// <summary>
        /// Follows the same commit-on-empty-exceptions pattern as OnDefault, with the status and
        /// each exception traced first.
        /// </summary>
        public override void OnUpdate()
        {
            UID02808CE oUID02808CE2 = _UID02808CM.Update(_UID02808CV.Entity);

            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + oUID02808CE2.DATA_STATUS_CODE);

            foreach (LogisticException msg in oUID02808CE2.Exceptions)
            {
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + msg.Name + " - " + msg.Logistic + " - " + msg.Refx);
            }

            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + oUID02808CE2.Exceptions.Count);

            if (oUID02808CE2.Exceptions.Count == 0)
            {
                Trans.Commit();

                _UID02808CV.Entity = oUID02808CE2;
                _UID02808CV.ZZVIEW_STATUS_CODE = _UID02808CV.ZZEventStatus;
                _UID02808CV.ZZVIEW_STAGEU_CODE = _UID02808CV.ZZEventStage;
            }

            _UID02808CV.Exceptions = oUID02808CE2.Exceptions;
        }

        /// <summary>
        /// Follows the same pattern as OnUpdate, using the model's AddNew.
        /// </summary>
        public override void OnAddNew()
        {
            UID02808CE oUID02808CE2 = _UID02808CM.AddNew(_UID02808CV.Entity);

            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + oUID02808CE2.DATA_STATUS_CODE);

            foreach (LogisticException msg in oUID02808CE2.Exceptions)
            {
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + msg.Name + " - " + msg.Logistic + " - " + msg.Refx);
            }

            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + oUID02808CE2.Exceptions.Count);

            if (oUID02808CE2.Exceptions.Count == 0)
            {
                Trans.Commit();

                _UID02808CV.Entity = oUID02808CE2;
                _UID02808CV.ZZVIEW_STATUS_CODE = _UID02808CV.ZZEventStatus;
                _UID02808CV.ZZVIEW_STAGEU_CODE = _UID02808CV.ZZEventStage;
            }

            _UID02808CV.Exceptions = oUID02808CE2.Exceptions;
        }

        public override void OnDelete()
        {
            UID02808CE oUID02808CE2 = _UID02808CM.Delete(_UID02808CV.Entity);

            if (oUID02808CE2.Exceptions.Count == 0)
            {
                Trans.Commit();
                OnRetrieve("NEXT");

                _UID02808CV.ZZVIEW_STATUS_CODE = _UID02808CV.ZZEventStatus;
                _UID02808CV.ZZVIEW_STAGEU_CODE = _UID02808CV.ZZEventStage;
            }

            _UID02808CV.Exceptions = oUID02808CE2.Exceptions;
        }

        /// <summary>
        /// Fills the shared arguments with the action code, the defined code, the current view
        /// status and the sender "UID02808C" before calling the model. Unlike the handlers above,
        /// this method calls no Trans.Commit.
        /// </summary>
        public override void OnUserDef(string cAction_Code, string cDefined_Code)
        {
            _XEventArgs.UDEF_CODE = cDefined_Code;
            _XEventArgs.Events = cAction_Code;
            _XEventArgs.STATUS_CODE = _UID02808CV.ZZVIEW_STATUS_CODE;
            _XEventArgs.Sender = "UID02808C";

            UID02808CE oUID02808CE2 = _UID02808CM.UserDefine(_XEventArgs, _UID02808CV.Entity);

            if (oUID02808CE2.Exceptions.Count == 0)
            {
                _UID02808CV.Entity = oUID02808CE2;
                _UID02808CV.ZZVIEW_STATUS_CODE = _UID02808CV.ZZEventStatus;
                _UID02808CV.ZZVIEW_STAGEU_CODE = _UID02808CV.ZZEventStage;

                ZZTrace.Debug(ZFILE_NAME, cAction_Code + "," + cDefined_Code);
            }

            _UID02808CV.Exceptions = oUID02808CE2.Exceptions;
        }

        /// <summary>
        /// A new writable context is opened for each request. It and ZZLiveBlock are set on the
        /// model before Initialize so that initialization sees them. Because base.Process runs
        /// inside the try block, errors from the handlers are caught here.
        /// </summary>
        public override void Process()
        {
            try
            {
                Trans = new StreamContext(DbName);
                Trans.Writeable = true;

                _UID02808CM.Trans = Trans;
                _UID02808CM.ZZLiveBlock = _UID02808CV.ZZLiveBlock;
                _UID02808CM.Initialize();

                base.Process();

                ZZTrace.Debug(ZFILE_NAME, "Process");
            }
            catch (LogisticException ex)
            {
                // A LogisticException is added to the view as thrown; any other exception is
                // wrapped with sender "UID02808C", name "Exception" and its message.
                _UID02808CV.Exceptions.Add(ex);
                ZZTrace.Error(ZFILE_NAME, ex);

                // A failed rollback is only logged, so it cannot hide the original error.
                try
                {
                    Trans.RollBack();
                }
                catch (Exception ex2)
                {
                    ZZTrace.Error(ZFILE_NAME, ex2);
                }
            }
            catch (Exception ex)
            {
                _UID02808CV.Exceptions.Add(new LogisticException("UID02808C", "Exception", ex.Message));
                ZZTrace.Error(ZFILE_NAME, ex);

                try
                {
                    Trans.RollBack();
                }
                catch (Exception)
                {

                }
            }
            finally
            {
                // Closes the context on every path, including after a commit made by a handler.
                Trans.Close();
                ZZTrace.Debug(ZFILE_NAME, "Finally");
            }
        }

        /// <summary>
        /// The view must be initialized from the HTTP context first, because DbName, the event
        /// arguments, the view status and the logon id are all read from it here.
        /// </summary>
        public override void OnInit(HttpContext objHttpContext)
        {
            _UID02808CV.OnInit(objHttpContext);

            DbName = _UID02808CV.DbName;
            ZZEventArgs = _UID02808CV.ZZEventArgs;
            ZZVIEW_STATUS_CODE = _UID02808CV.ZZVIEW_STATUS_CODE;

            _UID02808CM.ZZLOGON_ID = _UID02808CV.ZZLOGON_ID;

            _UID02808CV.setValue();
        }

        /// <summary>
        /// getValue runs before Render, so the view's values are gathered before output is written.
        /// </summary>
        public override void Render(HtmlTextWriter objTextWriter)
        {
            _UID02808CV.getValue();
            _UID02808CV.Render(objTextWriter);
        }
    }
}
