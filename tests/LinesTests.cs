/*
 * Tests how UID02808CM handles lines against a real database file. Lines are added through the
 * model or directly by Page.Line, then read back by the browse codes FIRST, NEXT, LAST and PREV,
 * by key and by lookup, and finally changed or deleted. Each test builds its model with Page.Model
 * and checks either the returned entity or the Logistic code of its first exception. Model changes
 * are committed before Page.Sql reads them over its own connection.
 */
using System.Collections.Generic;
using Ixlelin.UserPanel;
using Xunit;
using static Tests.Page;

namespace Tests
{
    /// <summary>Lines stored and read in the database through UID02808CM.</summary>
    public class LinesTests
    {
        private const string ANY = ";PORMITM.PO_NO;PORMITM.PO_DMI;PORMITM.MITEM_NAME01;PORMITM.MITEM_NAME02";
        /// <summary>
        /// Created with each test-class instance, and xUnit makes one instance per test, so every
        /// test starts from a freshly built database.
        /// </summary>
        private Page _Db = new Page();

        /// <summary>
        /// Reads from start, then steps with only the last seen PO_DMI filled in until a retrieve
        /// returns an exception. Needs at least one line, since each step reads the last key seen.
        /// Example: with keys 1 to 3, FIRST gives 1, NEXT gives 2 and then 3, the step from 3
        /// fails, and the result is 1, 2, 3.
        /// </summary>
        private static List<string> Browse(UID02808CM model, string start, string step, string end)
        {
            List<string> seen = new List<string>();
            for (UID02808CE line = Retrieve(model, start, new UID02808CE()); line.Exceptions.Count == 0; line = Retrieve(model, step, Entity("", "", 0, "", seen[seen.Count - 1])))
                seen.Add(line.PO_DMI);
            // The failing step is made again here because the loop drops the entity that ended it,
            // and its Logistic must equal end.
            Assert.Equal(end, Retrieve(model, step, Entity("", "", 0, "", seen[seen.Count - 1])).Exceptions[0].Logistic);
            return seen;
        }

        [Fact]
        public void ThreeLinesAreBrowsedFoundChangedAndDeleted()
        {
            UID02808CM model = Model();
            // AddNew assigns PO_DMI itself: the browse below expects 0000000001 to 0000000003 in
            // the order the lines are added. The apostrophes check that quoted text survives
            // storing and lookup.
            foreach (string name in new[] { "Freight", "Duty", "Insurance" })
                Assert.Empty(model.AddNew(Entity("PO1", name, 10, "for O'Neil " + name)).Exceptions);
            Commit(model);

            Assert.Equal(new[] { "0000000001", "0000000002", "0000000003" }, Browse(model, "FIRST", "NEXT", "DataEOF"));
            Assert.Equal(new[] { "0000000003", "0000000002", "0000000001" }, Browse(model, "LAST", "PREV", "DataBOF"));

            // "O'Neil Duty" appears only in the second line's MITEM_NAME02.
            UID02808CE found = Retrieve(model, "LOOKUP", new UID02808CE(), "LOOKUP_DATA", "O'Neil Duty", "LOOKUP_COLUMN_NAME", ANY);
            Assert.Equal("0000000002", found.PO_DMI);
            Assert.Equal("for O'Neil Duty", found.MITEM_NAME02);

            found.MITEM_NAME02 = "by air";
            Assert.Empty(model.Update(found).Exceptions);
            Commit(model);
            Assert.Equal("by air", _Db.Sql("SELECT MITEM_NAME02 FROM PORMITM WHERE PO_DMI = '0000000002'"));
            // Update records the logon "demo" as ZCHG_USER and returns a change date on the
            // entity.
            Assert.Equal("demo", _Db.Sql("SELECT ZCHG_USER FROM PORMITM WHERE PO_DMI = '0000000002'"));
            Assert.NotEqual("", found.UZCHG_DATE);

            Assert.Empty(model.Delete(found).Exceptions);
            Commit(model);
            // The raw reader value of COUNT(*) is a 64-bit integer, hence 2L.
            Assert.Equal(2L, _Db.Sql("SELECT COUNT(*) FROM PORMITM"));
            // Once the line is gone, both a second delete and an update report DataNotFd.
            Assert.Equal("DataNotFd", model.Delete(found).Exceptions[0].Logistic);
            Assert.Equal("DataNotFd", model.Update(found).Exceptions[0].Logistic);
        }

        [Fact]
        public void SettingZZOrderByAscNoReversesTheOrder()
        {
            _Db.Line("0000000001", "PO1", "Freight");
            _Db.Line("0000000002", "PO1", "Duty");
            // The setting row is inserted before Model() is called; with it set to NO, FIRST
            // starts at the highest PO_DMI.
            _Db.Sql("INSERT INTO ZZSETTING VALUES ('ZZOrderByAsc', 'NO')");
            UID02808CM model = Model();
            Assert.Equal(new[] { "0000000002", "0000000001" }, Browse(model, "FIRST", "NEXT", "DataEOF"));
            Assert.Equal(new[] { "0000000001", "0000000002" }, Browse(model, "LAST", "PREV", "DataBOF"));
        }

        [Fact]
        public void WithoutLinesFirstAndLastAreBlankAndCancelLeavesEditing()
        {
            UID02808CM model = Model();
            // With no lines at all, FIRST and LAST report DataBlank instead of DataEOF or DataBOF.
            Assert.Equal("DataBlank", Retrieve(model, "FIRST", new UID02808CE()).Exceptions[0].Logistic);
            Assert.Equal("DataBlank", Retrieve(model, "LAST", new UID02808CE()).Exceptions[0].Logistic);
            UID02808CE cancelled = Retrieve(model, "CANCEL", new UID02808CE());
            Assert.Empty(cancelled.Exceptions);
            Assert.Equal("Verified", cancelled.DATA_STATUS_CODE);
        }

        [Fact]
        public void ReadsByLineKeepToTheOrderAndTheChosenColumn()
        {
            _Db.Line("0000000001", "PO1", "Freight", "sea");
            _Db.Line("0000000002", "PO2", "Duty", "Freight office");
            _Db.Line("0000000003", "PO2", "Insurance");
            UID02808CM model = Model();

            Assert.Equal("0000000002", Retrieve(model, "FIRST", Entity("PO2", "", 0)).PO_DMI);
            Assert.Equal("DataEOF", Retrieve(model, "NEXT", Entity("PO1", "", 0, "", "0000000001")).Exceptions[0].Logistic);
            // An empty code and ACTIVETAB both read the line whose PO_DMI is given; an unknown key
            // such as 0000000009 gives status Unproven.
            Assert.Equal("Insurance", Retrieve(model, "", Entity("", "", 0, "", "0000000003")).MITEM_NAME01);
            Assert.Equal("Duty", Retrieve(model, "ACTIVETAB", Entity("", "", 0, "", "0000000002")).MITEM_NAME01);
            Assert.Equal("Unproven", Retrieve(model, "ACTIVETAB", Entity("", "", 0, "", "0000000009")).DATA_STATUS_CODE);

            Assert.Equal("0000000001", Retrieve(model, "LOOKUP", new UID02808CE(), "LOOKUP_DATA", "Freight", "LOOKUP_COLUMN_NAME", "PORMITM.MITEM_NAME01").PO_DMI);
            Assert.Equal("0000000002", Retrieve(model, "LOOKUP", Entity("PO2", "", 0), "LOOKUP_DATA", "Freight", "LOOKUP_COLUMN_NAME", ANY).PO_DMI);
            // The partial value "3" is enough to find 0000000003.
            Assert.Equal("0000000003", Retrieve(model, "LOOKUP", new UID02808CE(), "LOOKUP_DATA", "3", "LOOKUP_COLUMN_NAME", "PO_DMI").PO_DMI);
            // "sea" is only in MITEM_NAME02, so a lookup limited to MITEM_NAME01 finds nothing:
            // status Unproven with no exception.
            UID02808CE none = Retrieve(model, "LOOKUP", new UID02808CE(), "LOOKUP_DATA", "sea", "LOOKUP_COLUMN_NAME", "PORMITM.MITEM_NAME01");
            Assert.Equal("Unproven", none.DATA_STATUS_CODE);
            Assert.Empty(none.Exceptions);
        }
    }
}
