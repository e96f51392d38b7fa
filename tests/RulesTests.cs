/*
 * Exercises the cost-line model directly, with no page rendered. Tests build it through Model(),
 * optionally for the clerk user, pass it entities from Entity(), and read the results from each
 * entity's Exceptions or from the table. The Page instance here only runs SQL and seeds lines, and
 * tests call Commit before reading written rows back. Rights refusals and missing or unknown data
 * come back as Exceptions entries, while an order's status rule throws a LogisticException.
 */
using System.Collections.Generic;
using System.Linq;
using Ixlelin.Framework;
using Ixlelin.Framework.Util;
using Ixlelin.UserPanel;
using Xunit;
using static Tests.Page;

namespace Tests
{
    /// <summary>UID02808CM's rules on the platform's rights, defaults, status rules and numbering.</summary>
    public class RulesTests
    {
        private Page _Db = new Page();

        /// <summary>
        /// Each given role becomes one ZZDOCS_AUTH row for the clerk; without a call the clerk
        /// holds no role at all.
        /// </summary>
        private void Clerk(params string[] roles)
        {
            foreach (string role in roles) _Db.Sql("INSERT INTO ZZDOCS_AUTH VALUES ('UID02808C', 'clerk', @p0)", role);
        }

        /// <summary>
        /// Each exception is joined as Name:Logistic in list order, so a line without exceptions
        /// gives an empty string.
        /// </summary>
        private static string Refusal(UID02808CE line)
        {
            return string.Join(",", line.Exceptions.Select(e => e.Name + ":" + e.Logistic));
        }

        [Fact]
        public void DefaultFillsOnlyTheEmptyValues()
        {
            _Db.Sql("INSERT INTO ZZDEFAULT VALUES ('UID02808C', 'MITEM_NAME02', 'standard'), ('UID02808C', 'MITEM_AMT', '5')");
            // Default fills only empty values, and an amount of 0 counts as empty. Freight with 0
            // gets standard and 5, while Duty keeps own and 7. The key stays unnumbered.
            List<UID02808CE> lines = Model().Default(new List<UID02808CE> { Entity("PO1", "Freight", 0), Entity("PO1", "Duty", 7, "own") });
            Assert.Equal(new[] { "standard:5", "own:7" }, lines.Select(l => l.MITEM_NAME02 + ":" + l.MITEM_AMT));
            Assert.Equal("", lines[0].PO_DMI);
        }

        [Fact]
        public void AddNewNumbersTheLineAndStampsItWithTheUsersCodes()
        {
            // With no ZZHDKEY row, numbering starts at 0000000001, and each AddNew takes the next
            // number.
            UID02808CM model = Model();
            UID02808CE first = model.AddNew(Entity("PO1", "Freight", 10));
            UID02808CE second = model.AddNew(Entity("PO1", "Duty", 20));
            Commit(model);
            Assert.Equal(new[] { "0000000001", "0000000002" }, new[] { first.PO_DMI, second.PO_DMI });
            Assert.Equal(new[] { "HQ", "PUR", "demo", "Verified" }, new[] { second.USECURITY_CODE1, second.USECURITY_CODE2, second.UZADD_USER, second.DATA_STATUS_CODE });
            // After Commit the stored row holds the same codes and user, plus the right and the
            // amount.
            Assert.Equal("HQ|PUR|demo|50|20", _Db.Sql("SELECT ZSECURITY_CODE1 || '|' || ZSECURITY_CODE2 || '|' || ZADD_USER || '|' || ZSECURITY_RIGHT || '|' || MITEM_AMT FROM PORMITM WHERE PO_DMI = @p0", second.PO_DMI));
            // Only the first ten characters of the stamp, its date part, are compared.
            Assert.StartsWith(second.UZADD_DATE.Substring(0, 10), (string)_Db.Sql("SELECT ZADD_DATE FROM PORMITM WHERE PO_DMI = @p0", second.PO_DMI));
        }

        [Fact]
        public void AddNewRefusesWithoutRightOrValues()
        {
            Clerk("ACCESS");
            // A clerk with ACCESS alone is refused adding. A line with no order, no cost item and
            // amount 0 collects one DataMiss per field, in that order. Neither call leaves a row
            // behind.
            Assert.Equal("UID02808C:NotAddnewRight", Refusal(Model("clerk").AddNew(Entity("PO1", "Freight", 10))));
            Assert.Equal("PO_NO:DataMiss,MITEM_NAME01:DataMiss,MITEM_AMT:DataMiss", Refusal(Model().AddNew(Entity("", "", 0))));
            Assert.Null(_Db.Sql("SELECT * FROM PORMITM"));
        }

        [Fact]
        public void TheOrdersStatusRulesStopAddUpdateAndDelete()
        {
            _Db.Line("L1", "PO1", "Freight");
            _Db.Sql("INSERT INTO PORHDTM VALUES ('PO1', 'CLOSED'), ('PO2', 'OPEN')");
            // PO1 is CLOSED, and the status table blocks ADDNEW, UPDATE and DELETE in that state.
            // Each change therefore throws, naming ODTP_STATUS, the rule's message and the status.
            _Db.Sql("INSERT INTO ZZSTATUS_CHECK VALUES ('ODTP_CODE_DT', 'CLOSED', 'ADDNEW', 'OrderClosed'), ('ODTP_CODE_DT', 'CLOSED', 'UPDATE', 'OrderClosed'), ('ODTP_CODE_DT', 'CLOSED', 'DELETE', 'OrderClosed')");
            UID02808CM model = Model();
            foreach (System.Action change in new System.Action[] {
                () => model.AddNew(Entity("PO1", "Duty", 5)),
                () => model.Update(Entity("PO1", "Duty", 5, "", "L1")),
                () => model.Delete(Entity("PO1", "Duty", 5, "", "L1")) })
            {
                LogisticException refused = Assert.Throws<LogisticException>(change);
                Assert.Equal("ODTP_STATUS:OrderClosed:CLOSED", refused.Name + ":" + refused.Logistic + ":" + refused.Refx);
            }
            // The OPEN order PO2 passes with no exceptions.
            Assert.Empty(model.AddNew(Entity("PO2", "Duty", 5)).Exceptions);
        }

        [Fact]
        public void UpdateAndDeleteNeedTheirRightTheKeyAndTheUsersCodes()
        {
            // The seeded line carries security code XX rather than the user's HQ and PUR.
            _Db.Line("0000000001", "PO1", "Freight", "", "XX");
            Clerk("ACCESS");
            Assert.Equal("UID02808C:NotUpdateRight", Refusal(Model("clerk").Update(Entity("PO1", "Freight", 10, "", "0000000001"))));
            Assert.Equal("UID02808C:NotDeleteRight", Refusal(Model("clerk").Delete(Entity("PO1", "Freight", 10, "", "0000000001"))));
            UID02808CM model = Model();
            // Without a key, both changes are DataMiss; with key 0000000001, the XX line is
            // reported DataNotFd.
            Assert.Equal("PO_DMI:DataMiss", Refusal(model.Update(Entity("PO1", "Freight", 10))));
            Assert.Equal("PO_DMI:DataMiss", Refusal(model.Delete(Entity("PO1", "Freight", 10))));
            Assert.Equal("PO_DMI:DataNotFd", Refusal(model.Update(Entity("PO1", "Duty", 10, "", "0000000001"))));
            Assert.Equal("PO_DMI:DataNotFd", Refusal(model.Delete(Entity("PO1", "Duty", 10, "", "0000000001"))));
            Commit(model);
            // The line still reads Freight after Commit, so no refused call changed it.
            Assert.Equal("Freight", _Db.Sql("SELECT MITEM_NAME01 FROM PORMITM"));
        }

        [Fact]
        public void RetrievesNeedAccessAndReachOnlyTheUsersLines()
        {
            _Db.Line("0000000001", "PO1", "Other's", "", "XX");
            _Db.Line("0000000002", "PO1", "Freight");
            // The clerk, holding no role, is refused. The default user's FIRST skips the XX line
            // and returns 0000000002.
            Assert.Equal("UID02808C:NotAccessRight", Refusal(Retrieve(Model("clerk"), "FIRST", new UID02808CE())));
            Assert.Equal("0000000002", Retrieve(Model(), "FIRST", new UID02808CE()).PO_DMI);
        }

        [Fact]
        public void VerifyTakesAListOfLines()
        {
            // Each line is checked on its own and keeps its own exceptions, and the key is
            // trimmed: " 7 " comes back as 7.
            List<UID02808CE> lines = Model().Verify(new List<UID02808CE> { Entity("PO1", "Freight", 1, "", " 7 "), Entity("PO1", "", 1) });
            Assert.Equal(new[] { "", "MITEM_NAME01:DataMiss" }, lines.Select(Refusal));
            Assert.Equal("7", lines[0].PO_DMI);
        }

        [Fact]
        public void SearchGivesTheQueryRowsNarrowedAndKeyed()
        {
            for (int n = 1; n <= 12; n++) _Db.Line(n.ToString("D10"), "PO1", "Item " + n, n % 2 == 0 ? "even" : "odd");
            UID02808CM model = Model();
            XEventArgs args = new XEventArgs();
            args.Top = 20;
            Assert.Equal(12, model.Search(args, new UID02808CE()).Wxf.Rows.Count);
            // T1 names the column and V1 the value to narrow by. With Top at 2, the even lines
            // still yield three rows: 0000000002, 0000000004 and 0000000006.
            args.Top = 2;
            args.Data["T1"] = "PORMITM.MITEM_NAME02";
            args.Data["V1"] = "even";
            Wxf rows = model.Search(args, new UID02808CE()).Wxf;
            Assert.Equal(new[] { "0000000002", "0000000004", "0000000006" }, rows.Rows.Select(r => r.Value["PO_DMI"]));
            // Row keys use the same Base64 PO_DMI= form the page posts from its grid.
            Assert.Equal(ZZGeneral.Base64Encoder("PO_DMI=0000000002"), rows.Rows[0].Key);
            Assert.Equal(new[] { "PO_NO", "PO_DMI", "MITEM_NAME01", "MITEM_NAME02", "MITEM_AMT" }, rows.Columns.Select(c => c.Name));
            Assert.Equal("UID02808C:NotAccessRight", Refusal(Model("clerk").Search(args, new UID02808CE())));
        }

        [Fact]
        public void UserDefineHandsTheLineBack()
        {
            UID02808CE line = Entity("PO1", "Freight", 1);
            // The line comes back as the same object, not a copy.
            Assert.Same(line, Model().UserDefine(new XEventArgs(), line));
        }
    }
}
