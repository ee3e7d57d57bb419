/*
 * Tests the program's list controls and two dialogs by calling their public members and reading
 * the results back. The item list test drives sorting from the main screen. The mapping list tests
 * host the control on a shown form and pump messages, because the mapping boxes are read and
 * placed only after the form is shown. The template list and the two dialogs are built with no
 * form around them.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using VelmeTro.UI;
using Xunit;

namespace VelmeTro.Tests
{
    /// <summary>
    /// The program's own list controls.
    /// </summary>
    public class ControlTests
    {
        /// <summary>
        /// Reads the ids back in display order by selecting each row in turn and asking
        /// GetCurrentItem for its id. The selection is left on the last row, and the order shown is
        /// what the sort assertions compare.
        /// </summary>
        private static List<string> Ids(ItemListBox list)
        {
            var ids = new List<string>();
            for (int i = 0; i < list.Items.Count; i++)
            {
                list.SelectedIndex = i;
                int index;
                ids.Add(list.GetCurrentItem(out index));
            }
            return ids;
        }

        [Fact]
        public void ItemListBox_AddsSelectsRemovesAndSortsBothWays()
        {
            new Ui().Run(() =>
            {
                // The screen is built but never shown; the item list and the sort label are looked
                // up inside it by control name.
                var main = new FrmMainScreen();
                try
                {
                    ItemListBox list = Ui.Find<ItemListBox>(main, "listItems");
                    // Items go in out of order and with mixed case. Their ids sort the same way as
                    // their names, so the id order read back shows the name order.
                    list.AddItem("b", "beta", string.Empty, string.Empty);
                    list.AddItem("a", "Alpha", string.Empty, string.Empty);
                    list.AddItem("g", "gamma", string.Empty, string.Empty);

                    // Sort applies the list's SortOrder and rewrites the sort label to match, so
                    // the label is checked after each sort.
                    main.Sort();
                    Assert.Equal(new[] { "a", "b", "g" }, Ids(list));
                    Assert.Equal("Sort order: A to Z", Ui.Find<Label>(main, "labelSort").Text);

                    list.SortOrder = UI.SortOrder.Desc;
                    main.Sort();
                    Assert.Equal(new[] { "g", "b", "a" }, Ids(list));
                    Assert.Equal("Sort order: Z to A", Ui.Find<Label>(main, "labelSort").Text);

                    int index;
                    // After the descending sort the rows are g, b, a, so selecting by id "a"
                    // reports its row position, 2.
                    list.SetCurrentItemIndex("a");
                    Assert.Equal("a", list.GetCurrentItem(out index));
                    Assert.Equal(2, index);
                    // An id not in the list leaves the current selection on "a".
                    list.SetCurrentItemIndex("missing");
                    Assert.Equal("a", list.GetCurrentItem(out index));

                    // Removing "b" leaves g, a. The unknown id is ignored, and RemoveItem(0)
                    // removes by position, which takes out "g".
                    list.RemoveItem("b");
                    list.RemoveItem("missing");
                    list.RemoveItem(0);
                    Assert.Equal(new[] { "a" }, Ids(list));
                    list.RemoveItem("a");
                    // With no rows left, GetCurrentItem gives an empty id and -1 rather than
                    // throwing.
                    Assert.Equal(string.Empty, list.GetCurrentItem(out index));
                    Assert.Equal(-1, index);

                    // Mono re-sorts a sorted list on every change; past 16 items that must not break the sort.
                    for (int i = 17; i > 0; i--) list.AddItem("i" + i.ToString("00"), "Item " + i.ToString("00"), string.Empty, string.Empty);
                    // The loop above added i17 down to i01. The two-digit padding makes text order
                    // equal numeric order, so "i09" sorts before "i10", and the ascending sort
                    // must give i01 through i17.
                    list.SortOrder = UI.SortOrder.Asc;
                    main.Sort();
                    Assert.Equal(Enumerable.Range(1, 17).Select(i => "i" + i.ToString("00")), Ids(list));
                }
                finally
                {
                    // The finally block runs even when an assertion throws, so the screen is
                    // disposed and the static Program.MainForm reset on every path.
                    main.Dispose();
                    Program.MainForm = null;
                }
            });
        }

        /// <summary>
        /// Runs without a form. The empty list is checked first, so GetCurrentItem must give an
        /// empty id and -1 before anything is added.
        /// </summary>
        [Fact]
        public void TemplateListBox_AddsSelectsRemovesAndCleans()
        {
            var list = new TemplateListBox();
            int index;
            Assert.Equal(string.Empty, list.GetCurrentItem(out index));
            Assert.Equal(-1, index);

            list.AddItem("t1", "Web login", "3 fields", string.Empty);
            list.AddItem("t2", "Bank", "5 fields", string.Empty);
            list.SelectedIndex = 1;
            Assert.Equal("t2", list.GetCurrentItem(out index));
            Assert.Equal(1, index);

            // Removing row 0 moves "t2" up to row 0, so it is selected again there.
            list.RemoveItem(0);
            list.SelectedIndex = 0;
            Assert.Equal("t2", list.GetCurrentItem(out index));
            list.CleanItems();
            Assert.Empty(list.Items);
        }

        [Fact]
        public void MapFieldListBox_ReadsBackEachMapping()
        {
            new Ui().Run(() =>
            {
                using (var form = new Form())
                {
                    var list = new MapFieldListBox { Dock = DockStyle.Fill };
                    form.Controls.Add(list);
                    // The empty table is set first and the two-entry table second; the mappings
                    // below resolve against the second one.
                    list.SetRightFieldTable(new List<string>());
                    list.SetRightFieldTable(new List<string> { "username", "password" });
                    list.AddMapping("Username", "FIELD_TYPE_1", "username");
                    list.AddMapping("Password", "FIELD_TYPE_6", "password");
                    // "none of them" matches no right-hand field, so this row gets no chosen
                    // value.
                    list.AddMapping("Notes", "FIELD_TYPE_2", "none of them");
                    form.Show();
                    Application.DoEvents();

                    // Reading waits until after Show and a DoEvents pass, so each row's box exists
                    // on a shown control.
                    Assert.Equal("username", list.GetMapping("Username"));
                    Assert.Equal("password", list.GetMapping("Password"));
                    Assert.Equal(string.Empty, list.GetMapping("Notes"));
                    Assert.Null(list.GetMapping("Other"));

                    ((ComboBox)list.Controls["Notes"]).SelectedIndex = 2;
                    // The boxes are found under their left-field names. Index 2 gives "password"
                    // from a two-entry table, so one entry sits before "username" in each box.
                    Assert.Equal("password", list.GetMapping("Notes"));

                    List<string> left, types;
                    // Both lists come back in the order the mappings were added.
                    list.GetLeftFields(out left, out types);
                    Assert.Equal(new[] { "Username", "Password", "Notes" }, left);
                    Assert.Equal(new[] { "FIELD_TYPE_1", "FIELD_TYPE_6", "FIELD_TYPE_2" }, types);
                }
            });
        }

        [Fact]
        public void MapFieldListBox_HidesTheBoxesOfRowsScrolledOutOfView()
        {
            new Ui().Run(() =>
            {
                // A 120-pixel-high form with 12 rows cannot show them all, so scrolling has rows
                // to move out of view.
                using (var form = new Form { ClientSize = new Size(300, 120) })
                {
                    var list = new MapFieldListBox { Dock = DockStyle.Fill };
                    form.Controls.Add(list);
                    list.SetRightFieldTable(new List<string> { "username" });
                    for (int i = 0; i < 12; i++) list.AddMapping("Field" + i, "FIELD_TYPE_1", "username");
                    // Pumps messages until done holds; a row's box moves onto its row when the row is drawn.
                    void WaitFor(System.Func<bool> done)
                    {
                        // Tries up to 500 times with 10 ms sleeps, about five seconds, then
                        // asserts, so a condition that never holds fails the test instead of
                        // hanging.
                        for (int i = 0; i < 500 && !done(); i++)
                        {
                            Application.DoEvents();
                            Thread.Sleep(10);
                        }
                        Assert.True(done());
                    }

                    form.Show();
                    // This waits until the first row has been drawn and its box shown.
                    WaitFor(() => list.Controls["Field0"].Visible);
                    list.TopIndex = 4;
                    // After scrolling to row 4, this waits until row 4's box sits 5 pixels below
                    // the top of its row rectangle, which shows the boxes were placed again.
                    WaitFor(() => list.Controls["Field4"].Top == list.GetItemRectangle(4).Top + 5);
                    // Row 0 is now above the view, so its box must be hidden.
                    Assert.False(list.Controls["Field0"].Visible);
                }
            });
        }

        [Fact]
        public void NewField_ReadsAListFieldWithNoChoicesAsEmpty()
        {
            // The dialog is built for the Currency type and never shown; FieldValue must read as
            // an empty string, not null.
            using (var dialog = new NewField(BL.Entity.FieldType.Currency))
            {
                Assert.Equal(string.Empty, dialog.FieldValue);
            }
        }

        [Fact]
        public void ViewCertificate_ShowsTheSubjectBesideItsCaptions()
        {
            using (var dialog = new ViewCertificate { SubjectCn = "Jo", SubjectOu = "Staff" })
            {
                List<Label> labels = Ui.All<Label>(dialog).ToList();
                // A caption and its value count as side by side when their Top values are equal.
                // Single also requires each value to appear in exactly one label.
                Assert.Contains(labels, l => l.Text == "Common Name" && l.Top == labels.Single(v => v.Text == "Jo").Top);
                Assert.Contains(labels, l => l.Text == "Organization Unit" && l.Top == labels.Single(v => v.Text == "Staff").Top);
            }
        }
    }
}
