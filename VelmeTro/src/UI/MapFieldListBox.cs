/*
 * Shows a list in which each item pairs a left field name, painted as bold text, with a combo box
 * of right field names placed over the item's right half. One shared table of right field names
 * feeds every combo box, and each box is named after its left field so mapping lookups can find
 * it. Boxes stay hidden until their item is drawn, and scrolling forces a repaint so they follow
 * their rows.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;

using System.Drawing;
using System.Data;
namespace VelmeTro.UI
{
    /// <summary>
    /// List of field mappings; each item shows a left field name with a combo box of right field names.
    /// Repaints when scrolled so the combo boxes follow their items.
    /// </summary>
    internal class MapFieldListBox : ListBox
    {
        /// <summary>
        /// Every combo box uses this same table as its data source, so filling or clearing it
        /// affects all of them.
        /// </summary>
        DataTable rightFieldTable;
        protected override void WndProc(ref Message m)
        {
            // Invalidate is called before the base handler so the next paint moves the combo boxes
            // to the new row positions.
            if (m.Msg == 0x0115) // WM_VSCROLL
                this.Invalidate();
            base.WndProc(ref m);
        }
        protected override void OnMouseWheel(MouseEventArgs e)
        {

            this.Invalidate();
            base.OnMouseWheel(e);
        }

        public MapFieldListBox()
        {
            // Owner drawing makes OnDrawItem run for each item, and that is where the combo boxes
            // are positioned.
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            rightFieldTable = new DataTable();
            rightFieldTable.Columns.Add("right_field_name");

        }

        /// <summary>
        /// Fills the right field table, preceded by an empty entry.
        /// </summary>
        /// <param name="rightFieldList"></param>
        public void SetRightFieldTable(List<string> rightFieldList)
        {
            // A null or empty list leaves the table unchanged, and no leading empty row is added.
            if (rightFieldList == null || rightFieldList.Count <= 0)
                return;

            // The empty first row lets a box show no mapping. For example, ["id","name"] gives the
            // rows "", "id" and "name".
            DataRow dr = rightFieldTable.NewRow();
            dr["right_field_name"] = string.Empty;
            rightFieldTable.Rows.Add(dr);
            foreach (string rightField in rightFieldList)
            {
                dr = rightFieldTable.NewRow();
                dr["right_field_name"] = rightField;
                rightFieldTable.Rows.Add(dr);
            }

        }

        /// <summary>
        /// Adds a left field with a combo box of right fields.
        /// </summary>
        /// <param name="leftFieldName"></param>
        public void AddMapping(string leftFieldName, string typeId, string defaultRightFieldName)
        {

            // GetLeftFields and OnDrawItem read this anonymous item back through reflection by
            // these property names, so the names must stay the same.
            Items.Add(new { left_field_name = leftFieldName, typeId = typeId });


            ComboBox rightFieldComboBox = new ComboBox();
            rightFieldComboBox.DisplayMember = "right_field_name";
            rightFieldComboBox.ValueMember = "right_field_name";
            rightFieldComboBox.DataSource = rightFieldTable;
            // Each box gets its own BindingContext so its selection does not follow the other
            // boxes bound to the shared table.
            rightFieldComboBox.BindingContext = new BindingContext();

            // The name is the key used by GetMapping and OnDrawItem to find this box.
            rightFieldComboBox.Name = leftFieldName;

            rightFieldComboBox.Visible = false;

            // With rows "", "id" and "name", a default of "name" selects index 2. An unmatched
            // default gives -1, which means no selection.
            rightFieldComboBox.SelectedIndex = rightFieldComboBox.FindStringExact(defaultRightFieldName);

            this.Controls.Add(rightFieldComboBox);
        }
        /// <summary>
        /// Returns the box's current text, which is empty for the blank entry, or null when no box
        /// has that name.
        /// </summary>
        public string GetMapping(string leftFieldName)
        {
            if (this.Controls[leftFieldName] == null)
            {
                return null;
            }
            else
            {
                return this.Controls[leftFieldName].Text;
            }
        }

        public void ClearRightFieldTable()
        {
            rightFieldTable.Rows.Clear();
        }

        /// <summary>
        /// Produces two parallel lists in item order, so index i of each belongs to the same item.
        /// </summary>
        public void GetLeftFields(out List<string> leftFields, out List<string> leftTypeIds)
        {
            leftFields = new List<string>();
            leftTypeIds = new List<string>();

            foreach (object obj in this.Items)
            {
                Type t = obj.GetType();
                string leftFieldName = (string)t.GetProperty("left_field_name").GetValue(obj, null);
                string typeId = (string)t.GetProperty("typeId").GetValue(obj, null);
                leftFields.Add(leftFieldName);
                leftTypeIds.Add(typeId);

            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();

            // A selected item is filled white over the background.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                Graphics g = e.Graphics;
                System.Drawing.Color color = System.Drawing.ColorTranslator.FromHtml("#FFFFFF");
                using (SolidBrush brush = new SolidBrush(color))
                    g.FillRectangle(brush, e.Bounds);
            }
            e.DrawFocusRectangle();
            object item;
            Rectangle rect = e.Bounds;
            // An Index of -1 makes the item lookup throw, and the catch then skips the item's
            // drawing.
            try
            {

                item = this.Items[e.Index];
                // With bounds at x=0 and width 300, the text goes at x=5 with width 146, and the
                // box goes at x=150 with width 146.
                Rectangle rect1 = new Rectangle(rect.Left + 5, rect.Top, rect.Width / 2 - 4, rect.Height);
                Rectangle rect2 = new Rectangle(rect.Left + rect.Width / 2, rect.Top, rect.Width / 2 - 4, rect.Height);
                StringFormat format1 = new StringFormat(StringFormatFlags.NoClip);
                format1.LineAlignment = StringAlignment.Center;
                format1.Alignment = StringAlignment.Near;
                Font font = new Font(e.Font, FontStyle.Bold);

                Type itemType = item.GetType();
                string leftFieldName = (string)itemType.GetProperty("left_field_name").GetValue(item, null);
                e.Graphics.DrawString(leftFieldName, font, Brushes.Gray, rect1, format1);
                font.Dispose();
                format1.Dispose();
                this.Controls[leftFieldName].Visible = true;
                this.Controls[leftFieldName].Height = this.ItemHeight;
                this.Controls[leftFieldName].Width = rect2.Width;
                // The box is placed 5 pixels below the row top and sized to ItemHeight.
                this.Controls[leftFieldName].Location = new System.Drawing.Point(rect2.Left, rect2.Top + 5);
                // Rows scrolled out of view are not drawn, so their boxes are hidden here; the
                // boxes follow the items' order.
                for (int i = 0; i < this.Items.Count; i++)
                    if (!this.ClientRectangle.IntersectsWith(this.GetItemRectangle(i))) this.Controls[i].Visible = false;

            }
            catch
            {

            }

            // Raises the DrawItem event for any subscribers after the custom drawing.
            base.OnDrawItem(e);
        }
    }
}
