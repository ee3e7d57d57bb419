using System.Collections.Generic;
using System.Linq;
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
                var main = new FrmMainScreen();
                try
                {
                    ItemListBox list = Ui.Find<ItemListBox>(main, "listItems");
                    list.AddItem("b", "beta", string.Empty, string.Empty);
                    list.AddItem("a", "Alpha", string.Empty, string.Empty);
                    list.AddItem("g", "gamma", string.Empty, string.Empty);

                    main.Sort();
                    Assert.Equal(new[] { "a", "b", "g" }, Ids(list));
                    Assert.Equal("Sort order: A to Z", Ui.Find<Label>(main, "labelSort").Text);

                    list.SortOrder = UI.SortOrder.Desc;
                    main.Sort();
                    Assert.Equal(new[] { "g", "b", "a" }, Ids(list));
                    Assert.Equal("Sort order: Z to A", Ui.Find<Label>(main, "labelSort").Text);

                    int index;
                    list.SetCurrentItemIndex("a");
                    Assert.Equal("a", list.GetCurrentItem(out index));
                    Assert.Equal(2, index);
                    list.SetCurrentItemIndex("missing");
                    Assert.Equal("a", list.GetCurrentItem(out index));

                    list.RemoveItem("b");
                    list.RemoveItem("missing");
                    list.RemoveItem(0);
                    Assert.Equal(new[] { "a" }, Ids(list));
                    list.RemoveItem("a");
                    Assert.Equal(string.Empty, list.GetCurrentItem(out index));
                    Assert.Equal(-1, index);
                }
                finally
                {
                    main.Dispose();
                    Program.MainForm = null;
                }
            });
        }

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
                    list.SetRightFieldTable(new List<string>());
                    list.SetRightFieldTable(new List<string> { "username", "password" });
                    list.AddMapping("Username", "FIELD_TYPE_1", "username");
                    list.AddMapping("Password", "FIELD_TYPE_6", "password");
                    list.AddMapping("Notes", "FIELD_TYPE_2", "none of them");
                    form.Show();
                    Application.DoEvents();

                    Assert.Equal("username", list.GetMapping("Username"));
                    Assert.Equal("password", list.GetMapping("Password"));
                    Assert.Equal(string.Empty, list.GetMapping("Notes"));
                    Assert.Null(list.GetMapping("Other"));

                    ((ComboBox)list.Controls["Notes"]).SelectedIndex = 2;
                    Assert.Equal("password", list.GetMapping("Notes"));

                    List<string> left, types;
                    list.GetLeftFields(out left, out types);
                    Assert.Equal(new[] { "Username", "Password", "Notes" }, left);
                    Assert.Equal(new[] { "FIELD_TYPE_1", "FIELD_TYPE_6", "FIELD_TYPE_2" }, types);
                }
            });
        }
    }
}
