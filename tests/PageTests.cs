/*
 * Drives the cost-line page end to end through a shared Page helper. Each test opens the screen
 * with a live block in the query string, presses toolbar, lookup or grid buttons on the returned
 * HTML, and reads fields, messages and grid rows back out of it. The constructor seeds three lines
 * and a ZZHDKEY row before every test. Some tests add settings, custom fields, rights or a trigger
 * straight in SQL to steer the page. Several tests check what carries from one response into the
 * next press, such as posted field values and the lookup text.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Ixlelin.Framework.Util;
using Xunit;
using static Tests.Page;

namespace Tests
{
    /// <summary>What a user does in the page UID02808C.aspx, pressing its buttons as a browser posts them.</summary>
    public class PageTests
    {
        /// <summary>
        /// This is the base query string that names the live block. Tests append more parameters
        /// after an &amp;, as in START + "&amp;XPO_NO=PO1".
        /// </summary>
        private const string START = "ZZLiveBlock=LB-DEMO";
        private Page _Page = new Page();

        public PageTests()
        {
            // The seed puts two lines on order PO1 and one on PO2, so tests bound to PO1 see two
            // grid rows while unbound ones see three. The fourth argument is MITEM_NAME02, as the
            // lookup for cargo and the check for customs show.
            _Page.Line("0000000001", "PO1", "Freight", "sea");
            _Page.Line("0000000002", "PO1", "Duty", "customs");
            _Page.Line("0000000003", "PO2", "Insurance", "cargo");
            // With 3 stored here, the next saved line comes out as 0000000004, which the save test
            // asserts.
            _Page.Sql("INSERT INTO ZZHDKEY VALUES ('UID02808C', 3)");
        }

        /// <summary>
        /// This builds the row key a grid link posts back: the Base64 text of PO_DMI= plus the
        /// number. Pressing Key("0000000003") selects that line.
        /// </summary>
        private static string Key(string poDmi)
        {
            return ZZGeneral.Base64Encoder("PO_DMI=" + poDmi);
        }

        /// <summary>
        /// A field counts as editable only when its input tag closes right after maxlength; any
        /// attribute after maxlength, or no maxlength at all, makes this false. The name goes into
        /// the pattern unescaped, so it must hold no regex metacharacters.
        /// </summary>
        private static bool Editable(string html, string name)
        {
            return Regex.IsMatch(html, "name=\"" + name + "\" value=\"[^\"]*\" maxlength=\"\\d+\">");
        }

        [Fact]
        public void OpensWithCaptionsFieldsInIndexOrderToolbarLookupAndGrid()
        {
            // Custom fields slot among the built-in ones by ORDINAL: DUE (103500) follows PO_DMI,
            // OK (104500) follows MITEM_NAME01, QTY (105500) follows MITEM_NAME02, and NOTE
            // (999999) comes last. Type D renders a date input, L a checkbox and N a text box.
            // COLUMN_NULLABLE 'N' adds the asterisk. QTY has no name of its own, so it takes its
            // caption from lbl_MITEM_AMT.
            _Page.Sql("INSERT INTO ZZCDF (UID_CODE, CDF_CODE, CDF_TP_CODE, CDF_LENGTH, COLUMN_NULLABLE, CDF_NAME01, LABEL_ID, ORDINAL) VALUES "
                + "('UID02808C', 'DUE', 'D', 10, 'Y', 'Due', '', 103500), ('UID02808C', 'OK', 'L', 1, 'N', 'Checked', '', 104500), "
                + "('UID02808C', 'QTY', 'N', 8, 'Y', '', 'lbl_MITEM_AMT', 105500), ('UID02808C', 'NOTE', '', 20, 'Y', 'Note', '', 999999)");
            string html = _Page.Open(START);
            // Only the slice between ZZForm and ZZAuth is searched, which keeps the lookup box
            // Txt_Quick_Find, also prefixed Txt_, out of the list.
            Assert.Equal(new[] { "PORMITM_PO_NO", "DATA_VFS_UXDIR_CODE", "PORMITM_PO_DMI", "CDF_DUE", "PORMITM_MITEM_NAME01", "CDF_OK",
                "PORMITM_MITEM_NAME02", "CDF_QTY", "PORMITM_MITEM_AMT", "CDF_NOTE" },
                Regex.Matches(html.Substring(html.IndexOf("ZZForm"), html.IndexOf("ZZAuth") - html.IndexOf("ZZForm")), "name=\"Txt_(\\w+)\"").Cast<Match>().Select(m => m.Groups[1].Value));
            foreach (string part in new[] { "Due <input type=\"date\" name=\"Txt_CDF_DUE\"", "Checked * <input type=\"checkbox\" name=\"Txt_CDF_OK\"",
                "Amount <input type=\"text\" name=\"Txt_CDF_QTY\"", "Order no. * <input", "Cost item * <input", ">New<", ">Next<", "name=\"Txt_Quick_Find\"" })
                Assert.Contains(part, html);
            // The first line's amount is shown with two decimals.
            Assert.Equal("10.00", Field(html, "Txt_PORMITM_MITEM_AMT"));
            // A > before a grid entry marks the row whose line fills the form.
            Assert.Equal(new[] { ">0000000001", "0000000002", "0000000003" }, Grid(html));
        }

        [Fact]
        public void BrowsesToTheEndsAndPicksALine()
        {
            // PREV on the first line stays put and reports the beginning of data. NEXT after LAST
            // keeps 0000000003 and reports the end.
            string html = _Page.Press(_Page.Open(START), "PREV");
            Assert.Equal(new[] { "Line no.: no line before this one DataBOF" }, Messages(html));
            html = _Page.Press(_Page.Press(html, "LAST"), "NEXT");
            Assert.Equal("0000000003", Field(html, "Txt_PORMITM_PO_DMI"));
            Assert.Equal(new[] { "Line no.: no line after this one DataEOF" }, Messages(html));
            html = _Page.Press(_Page.Press(html, "FIRST"), "NEXT");
            Assert.Equal("customs", Field(html, "Txt_PORMITM_MITEM_NAME02"));
            // Pressing a row key jumps straight to that line and moves the > marker.
            html = _Page.Press(html, Key("0000000003"));
            Assert.Equal("Insurance", Field(html, "Txt_PORMITM_MITEM_NAME01"));
            Assert.Equal(new[] { "0000000001", "0000000002", ">0000000003" }, Grid(html));
        }

        [Fact]
        public void LooksUpByAnyColumnOrTheChosenOneAndNarrowsTheGrid()
        {
            string html = _Page.Open(START);
            // By default the lookup offers Any column first, already selected.
            Assert.Contains("<select name=\"Txt_Quick_Field\"><option value=\"ZZLOOKUP_ANY_COLUMN\" selected>Any column</option><option value=\"PORMITM.PO_NO\">", html);
            html = _Page.Press(html, "LOOKUP", "Txt_Quick_Find=cargo");
            Assert.Equal(new[] { ">0000000003" }, Grid(html));
            // With this setting at NO, the lookup runs against the chosen column, and that choice
            // stays selected in the returned page.
            _Page.Sql("INSERT INTO ZZSETTING VALUES ('ZZLOOKUP_ANY_COLUMN', 'NO')");
            html = _Page.Open(START);
            Assert.Contains("<option value=\"PORMITM.MITEM_NAME01\">Cost item</option>", html);
            html = _Page.Press(html, "LOOKUP", "Txt_Quick_Field=PORMITM.MITEM_NAME01", "Txt_Quick_Find=Duty");
            Assert.Equal(new[] { ">0000000002" }, Grid(html));
            Assert.Contains("<option value=\"PORMITM.MITEM_NAME01\" selected>", html);
            // A search with no hit empties the grid but keeps the line found by the previous
            // lookup in the form.
            html = _Page.Press(html, "LOOKUP", "Txt_Quick_Field=PORMITM.MITEM_NAME01", "Txt_Quick_Find=customs");
            Assert.Equal("0000000002", Field(html, "Txt_PORMITM_PO_DMI"));
            Assert.Empty(Grid(html));
        }

        [Fact]
        public void ActiveTabBringsBackALookupWithNoColumnChosen()
        {
            // With no column chosen, 3 still finds a line: of the seeded values only 0000000003
            // contains it, so the form shows Insurance.
            string html = _Page.Press(_Page.Open(START), "LOOKUP", "Txt_Quick_Field=", "Txt_Quick_Find=3");
            Assert.Equal("Insurance", Field(html, "Txt_PORMITM_MITEM_NAME01"));
            // A fresh open with ACTIVETAB for order PO1 brings back the lookup text 3 with no
            // option marked selected. The grid lists both PO1 lines, with the first one shown.
            html = _Page.Open(START + "&ZZEventArgs=ACTIVETAB&XPO_NO=PO1");
            Assert.Equal("3", Field(html, "Txt_Quick_Find"));
            Assert.DoesNotContain("\" selected>", html);
            Assert.Equal(new[] { ">0000000001", "0000000002" }, Grid(html));
        }

        [Fact]
        public void NewShowsTheDefaultsAndSaveStoresTheLineOrSaysWhatIsMissing()
        {
            _Page.Sql("INSERT INTO ZZDEFAULT VALUES ('UID02808C', 'MITEM_NAME02', 'standard')");
            // After DEFAULT the blank form shows the MITEM_NAME02 default, and the key stays
            // empty.
            string html = _Page.Press(_Page.Open(START), "DEFAULT");
            Assert.Equal(new[] { "", "", "standard" }, new[] { Field(html, "Txt_PORMITM_PO_DMI"), Field(html, "Txt_PORMITM_MITEM_NAME01"), Field(html, "Txt_PORMITM_MITEM_NAME02") });
            Assert.True(Editable(html, "Txt_PORMITM_MITEM_NAME01"));
            // Saving without a cost item returns the error and re-renders the posted values, still
            // editable, so the later presses start from this page.
            string missing = _Page.Press(html, "SAVE", "Txt_PORMITM_PO_NO=PO1", "Txt_PORMITM_MITEM_AMT=4");
            Assert.Equal(new[] { "Cost item: must be given " }, Messages(missing));
            Assert.Equal("PO1", Field(missing, "Txt_PORMITM_PO_NO"));
            Assert.True(Editable(missing, "Txt_PORMITM_MITEM_NAME01"));
            // The trigger aborts every insert, and the page reports the failed save as a single
            // message containing Cost lines: Exception. The trigger is dropped before the next
            // save.
            _Page.Sql("CREATE TRIGGER REFUSE BEFORE INSERT ON PORMITM BEGIN SELECT RAISE(ABORT, 'disk is full'); END");
            Assert.Contains("Cost lines: Exception", Messages(_Page.Press(missing, "SAVE", "Txt_PORMITM_MITEM_NAME01=Fee")).Single());
            _Page.Sql("DROP TRIGGER REFUSE");
            // The apostrophe checks that the value is stored and read back unchanged. The new line
            // takes 0000000004, and the form turns read-only.
            html = _Page.Press(missing, "SAVE", "Txt_PORMITM_MITEM_NAME01=O'Brien fee");
            Assert.Empty(Messages(html));
            Assert.Equal("0000000004", Field(html, "Txt_PORMITM_PO_DMI"));
            Assert.False(Editable(html, "Txt_PORMITM_MITEM_NAME01"));
            Assert.Contains(">0000000004", Grid(html));
            Assert.Equal("O'Brien fee", _Page.Sql("SELECT MITEM_NAME01 FROM PORMITM WHERE PO_DMI = '0000000004'"));
        }

        [Fact]
        public void EditSavesTheChangeDeleteShowsTheNextLineAndCancelLeavesEditing()
        {
            string html = _Page.Press(_Page.Open(START), "EDIT");
            Assert.True(Editable(html, "Txt_PORMITM_MITEM_NAME01"));
            html = _Page.Press(html, "SAVE", "Txt_PORMITM_MITEM_NAME01=Air freight");
            Assert.Equal("Air freight", _Page.Sql("SELECT MITEM_NAME01 FROM PORMITM WHERE PO_DMI = '0000000001'"));
            // DELETE removes the shown line and moves to the next one; the null result confirms no
            // row is left.
            html = _Page.Press(html, "DELETE");
            Assert.Equal("0000000002", Field(html, "Txt_PORMITM_PO_DMI"));
            Assert.Null(_Page.Sql("SELECT 1 FROM PORMITM WHERE PO_DMI = '0000000001'"));
            // CANCEL after EDIT returns the fields to read-only and the status to VIEW.
            html = _Page.Press(_Page.Press(html, "EDIT"), "CANCEL");
            Assert.False(Editable(html, "Txt_PORMITM_MITEM_NAME01"));
            Assert.Equal("VIEW", Field(html, "ZZVIEW_STATUS_CODE"));
        }

        [Fact]
        public void OnlyPermittedUsersGetTheLinesAndTheSecuritySection()
        {
            // A live block with no rights gets the refusal and no grid rows.
            string refused = _Page.Open("ZZLiveBlock=NOBODY");
            Assert.Contains("Cost lines: you may not open this screen ", Messages(refused));
            Assert.Empty(Grid(refused));
            Assert.Contains("Security code 1", _Page.Open(START));
            // The clerk gets ACCESS and one data-rights row for codes HQ and PUR. The clerk then
            // sees the first line but not the security section.
            _Page.Sql("INSERT INTO ZZLIVE VALUES ('LB-CLERK', 'clerk', 'EN')");
            _Page.Sql("INSERT INTO ZZDOCS_AUTH VALUES ('UID02808C', 'clerk', 'ACCESS')");
            _Page.Sql("INSERT INTO ZZDATA_AUTH VALUES ('clerk', 'PORMITM', 'HQ', 'PUR', '', '', '', '', 10)");
            string html = _Page.Open("ZZLiveBlock=LB-CLERK");
            Assert.DoesNotContain("Security code 1", html);
            Assert.Equal("Freight", Field(html, "Txt_PORMITM_MITEM_NAME01"));
        }

        [Fact]
        public void TheOrderTabsNumberKeepsGridAndBrowseToThatOrder()
        {
            // XPO_NO binds the page to PO1, so LAST lands on 0000000002 rather than 0000000003,
            // and NEXT reports the end there.
            string html = _Page.Open(START + "&XPO_NO=PO1&ZZEventArgs=LAST");
            Assert.Equal("0000000002", Field(html, "Txt_PORMITM_PO_DMI"));
            html = _Page.Press(html, "NEXT");
            Assert.Equal(new[] { "Line no.: no line after this one DataEOF" }, Messages(html));
            Assert.Equal(new[] { "0000000001", ">0000000002" }, Grid(html));
        }

        [Fact]
        public void ALinkOpensItsLineAndAUserActionKeepsTheLineShown()
        {
            string html = _Page.Open(START + "&lnk_PORMITM_PO_DMI=0000000002");
            Assert.Equal("Duty", Field(html, "Txt_PORMITM_MITEM_NAME01"));
            // A user-action postback (PRINT:LABEL) in VIEW status re-renders the posted values
            // instead of reloading the line. The name therefore reads as typed, with + decoded to
            // a space, and not Duty.
            html = _Page.Open(START + "&IsPostBack=Y&ZZEventArgs=PRINT:LABEL&ZZEventStatus=VIEW&Txt_PORMITM_PO_DMI=0000000002&Txt_PORMITM_MITEM_NAME01=as+typed");
            Assert.Equal(new[] { "0000000002", "as typed" }, new[] { Field(html, "Txt_PORMITM_PO_DMI"), Field(html, "Txt_PORMITM_MITEM_NAME01") });
        }
    }
}
