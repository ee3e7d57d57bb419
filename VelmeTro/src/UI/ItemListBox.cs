/*
 * Owner-drawn list box that stores records as ListBoxItem values (id, title, subtitle, base64
 * image) and paints each row with an optional 30x30 icon, a bold title and a gray subtitle.
 * Removal and selection by ID use a linear scan in which the first matching item wins. Sort
 * replaces the built-in sort with a bubble sort on Title in the direction held by SortOrder, then
 * writes the matching caption to the main form. Each row is filled white, or light blue when
 * selected, over a WhiteSmoke strip whose bottom two pixels show as a separator.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using VelmeTro.Framework.Ultility;

namespace VelmeTro.UI
{
    /// <summary>
    /// Sort direction of the item list; Asc (A to Z) is the default.
    /// </summary>
    internal enum SortOrder { Asc, Desc }

    internal class ItemListBox : ListBox
    {
        /// <summary>
        /// A light blue, the fill for a selected row.
        /// </summary>
        private static Color SelectedRowColor = ColorTranslator.FromHtml("#a7cdf0");
        private SortOrder _sortValue;

        public ItemListBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
        }



        /// <summary>
        /// Adds an item to the listbox
        /// </summary>
        /// <param name="id"></param>
        /// <param name="title"></param>
        /// <param name="subtitle"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        public int AddItem(string id, string title, string subtitle, string image)
        {
            // The struct is boxed into Items; the returned value is the new item's index from
            // Items.Add.
            ListBoxItem t = new ListBoxItem(id, title, subtitle, image);
            return Items.Add(t);
        }

        /// <summary>
        /// A bad index is not checked here, so RemoveAt's out-of-range exception reaches the
        /// caller.
        /// </summary>
        public void RemoveItem(int index)
        {
            Items.RemoveAt(index);
        }

        public void RemoveItem(string id)
        {
            
            // A null or empty id, or an empty list, returns without change; only the first item
            // whose ID matches is removed.
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            if (Items == null)
            {
                return;
            }
            if (Items.Count == 0)
            {
                return;
            }
            for (int x = 0; x < Items.Count; x++)
            {
                if (((ListBoxItem) Items[x]).ID.Equals(id))
                {
                    Items.RemoveAt(x);
                    return;
                }
            }
        }

        public void SetCurrentItemIndex(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            if (Items == null)
            {
                return;
            }
            if (Items.Count == 0)
                return;
            for (int x = 0; x < Items.Count; x++)
            {
                // Ordinal, case-sensitive match on ID; if no item matches, the current selection
                // is left as it was.
                if (((ListBoxItem) Items[x]).ID.Equals(id))
                {
                    this.SelectedIndex = x;
                    return;
                }
            }
        }


        public string GetCurrentItem(out int index)
        {
            // Index gets SelectedIndex, which is -1 when nothing is selected; in that case the
            // returned ID is an empty string.
            index = this.SelectedIndex;
            if (SelectedItem == null)
                return string.Empty;
            return ((ListBoxItem) SelectedItem).ID;
        }




        protected override void Sort()
        {
            // Mono sorts a Sorted list again by item text on every change; from 17 items on that
            // mixes up the swaps below and duplicates items, so the list is left unsorted here.
            Sorted = false;
            // Each pass walks from the last index down to 1 and swaps neighbours that are out of
            // order, repeating until a pass makes no swap. For example, in Asc order Compare("b",
            // "a") > 0 swaps the pair to "a", "b"; Desc reverses the operands, so the larger title
            // moves up.
            if (this.Items.Count > 1)
            {
                bool swapped;
                do
                {
                    int i = Items.Count - 1;
                    swapped = false;
                    while (i > 0)
                    {
                        int sc = 0;
                        if (_sortValue == SortOrder.Desc)
                        {
                            sc = string.Compare(((ListBoxItem) Items[i]).Title, ((ListBoxItem) Items[i - 1]).Title);
                        }
                        else
                        {
                            sc = string.Compare(((ListBoxItem) Items[i - 1]).Title, ((ListBoxItem) Items[i]).Title);
                        }

                        
                        if (sc > 0)
                        {
                            //swap these items, keep sorting until no swap has occured
                            object temp = Items[i];
                            Items[i] = Items[i - 1];
                            Items[i - 1] = temp;
                            swapped = true;
                        }
                        i--;
                    }
                } while (swapped);
            }

            // The caption is updated on every call, even when no item moved.
            if (_sortValue == SortOrder.Desc)
            {
                Program.MainForm.ItemsPanelSortText = "Sort order: Z to A";
            }
            else
            {
                Program.MainForm.ItemsPanelSortText = "Sort order: A to Z";
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            

            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                // The WhiteSmoke fill covers the full row and the coloured fill stops 2 pixels
                // short, which leaves a separator line at the bottom.
                e.Graphics.FillRectangle(Brushes.WhiteSmoke, e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height);
                    using (SolidBrush brush = new SolidBrush(SelectedRowColor))
                        e.Graphics.FillRectangle(brush, e.Bounds.Left, e.Bounds.Top, e.Bounds.Width,
                                                 e.Bounds.Height - 2);
                }
                else
                {
                e.Graphics.FillRectangle(Brushes.WhiteSmoke, e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height);

                    e.Graphics.FillRectangle(Brushes.White, e.Bounds.Left, e.Bounds.Top,e.Bounds.Width,
                                             e.Bounds.Height - 2);
                
                }

                // The focus rectangle is drawn before the content, so the icon and text paint over
                // it.
                e.DrawFocusRectangle();
                ListBoxItem item;
                Rectangle rect = e.Bounds;
                // Any exception while drawing content, such as Items[e.Index] with an index of -1,
                // is swallowed and the row keeps only its background.
                try
                {
                item = (ListBoxItem) Items[e.Index];


                    // A non-empty Image selects the icon layout; otherwise the text starts at a
                    // fixed x of 20.
                    if (item.Image != string.Empty)
                    {
                        // A new 30x30 ImageList is built for every draw and disposed once the icon
                        // is painted.
                        ImageList imageList = new ImageList();
                        imageList.ImageSize = new Size(30, 30);
                        Size iconSize = imageList.ImageSize;


                        // Base64 or image data that fails to decode is ignored, so the row is
                        // drawn without an icon but the text keeps its icon offset.
                        try
                        {
                            byte[] bytes = System.Convert.FromBase64String(item.Image);
                            using (MemoryStream ms = new MemoryStream(bytes))
                            using (Image img = Image.FromStream(ms))
                            {
                                imageList.Images.Add(img);
                                imageList.TransparentColor = Color.Transparent;
                                imageList.ColorDepth = ColorDepth.Depth32Bit;
                                imageList.Draw(e.Graphics, rect.Left + 10, rect.Top + 8, 0);
                            }
                        }
                        catch
                        {
                        }
                        imageList.Dispose();

                        string title = item.Title;
                        // The title is cut after its first newline, keeping the newline:
                        // "Mail\nWork" becomes "Mail\n". A title that starts with a newline (index
                        // 0) is kept whole.
                        if (item.Title.Contains("\n"))
                        {
                            int index = item.Title.IndexOf("\n");
                            if (index > 0)
                            {
                                title = item.Title.Substring(0, index + 1);
                            }
                        }


                        Font titleFont = new Font(e.Font, FontStyle.Bold);
                        // Text starts at Left + 30 + 20 = Left + 50; the title sits at Top + 10
                        // and the subtitle at Top + 25.
                        e.Graphics.DrawString(title, titleFont, Brushes.Black,
                                              rect.Left + iconSize.Width + 20, rect.Top + 10);
                        titleFont.Dispose();

                        Font subtitleFont = new Font(e.Font, FontStyle.Regular);
                        e.Graphics.DrawString(item.Subtitle, subtitleFont, Brushes.Gray,
                                              rect.Left + iconSize.Width + 20, rect.Top + 25);
                        subtitleFont.Dispose();
                    }
                    else
                    {
                        // Without an image, the title goes through Utils.CutString with 50 instead
                        // of the newline cut, and x is a fixed 20 rather than relative to
                        // rect.Left.
                        string title = Utils.CutString(item.Title, 50);
                        Font titleFont = new Font(e.Font, FontStyle.Bold);
                        e.Graphics.DrawString(title, titleFont, Brushes.Black, 20,
                                              rect.Top + 10);
                        titleFont.Dispose();
                        Font subtitleFont = new Font(e.Font, FontStyle.Regular);
                        e.Graphics.DrawString(item.Subtitle, subtitleFont, Brushes.Gray, 20,
                                              rect.Top + 25);
                        subtitleFont.Dispose();
                    }
                }
                catch
                {
                }
            
            
            // Called after the custom painting, so any DrawItem subscribers draw on top of this
            // row.
            base.OnDrawItem(e);
        }

        #region Properties

        /// <summary>
        /// Setting this only stores the direction; the items are reordered on the next Sort call.
        /// </summary>
        public SortOrder SortOrder
        {
            get { return _sortValue; }
            set { _sortValue = value; }
        }

        #endregion

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ItemListBox
            // 
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Size = new System.Drawing.Size(120, 186);
            this.ResumeLayout(false);

        }

        #region Nested Type: ListBoxItem

        /// <summary>
        /// Stored boxed in Items and matched by ID; Image holds base64 image data, or an empty
        /// string for a text-only row.
        /// </summary>
        private struct ListBoxItem
        {
            public string Image;
            public string ID;
            public string Subtitle;
            public string Title;

            public ListBoxItem(string id, string title, string subtitle, string image)
            {
                ID = id;
                Title = title;
                Subtitle = subtitle;
                Image = image;
            }
        }

        #endregion
    }
}
