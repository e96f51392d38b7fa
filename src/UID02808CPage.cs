/*
 * Serves each request with a fresh UID02808CUI, calling OnInit, Process and Render in that order
 * and marking the response as HTML before writing it; IsReusable false keeps ASP.NET from sharing
 * one handler across requests, and IRequiresSessionState gives it the session.
 */
using System.Web;
using System.Web.SessionState;
using System.Web.UI;

namespace Ixlelin.UserPanel
{
    /// <summary>
    /// The page UID02808C.aspx: one UID02808CUI a request, initialised, processed and rendered.
    /// </summary>
    public class UID02808CPage : IHttpHandler, IRequiresSessionState
    {
        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            UID02808CUI _UID02808CUI = new UID02808CUI();
            _UID02808CUI.OnInit(context);
            _UID02808CUI.Process();
            context.Response.ContentType = "text/html";
            _UID02808CUI.Render(new HtmlTextWriter(context.Response.Output));
        }
    }
}
