using System;
using System.Drawing;
using System.Windows.Forms;
using VelmeTro.Framework.Ultility;

namespace VelmeTro.UI
{
    /// <summary>
    /// A ListBox item for template & digicert
    /// </summary>
    class TemplateListBox : ListBox
    {
        /// <summary>
        /// Never assigned, so it stays 0 and only matters if a leading check area is added to the
        /// layout.
        /// </summary>
        private int cbWidth;

        /// <summary>
        /// Constructor
        /// </summary>
        public TemplateListBox()
        {
            // Fixed owner draw makes every row use ItemHeight and route painting through
            // OnDrawItem.
            this.DrawMode = DrawMode.OwnerDrawFixed;
        }
       
        /// <summary>
        /// clean all item
        /// </summary>
        public void CleanItems()
        {
            Items.Clear();
        }

        /// <summary>
        /// Add an item to list
        /// </summary>
        /// <param name="id"> identication of item</param>
        /// <param name="title">main text</param>
        /// <param name="subtitle">sub text</param>
        /// <param name="image">image at right</param>
        public void AddItem(string id, string title, string subtitle, string image)
        {
            ListBoxItem item = new ListBoxItem(id, title, subtitle, image);
            Items.Add(item);
        }

        /// <summary>
        /// get the id of current item
        /// </summary>
        /// <returns></returns>
        public string GetCurrentItem(out int index)
        {
            // Callers get index -1 and an empty id when nothing is selected.
            if (SelectedItem == null) //no item selected
            {
                index = -1;
                return String.Empty; //return empty string if null
            }

            ListBoxItem item = (ListBoxItem)SelectedItem;
            index = SelectedIndex;

            return item.ID;
        }

        /// <summary>
        /// remove an item from list
        /// </summary>
        /// <param name="index"></param>
        public void RemoveItem(int index)
        {
            Items.RemoveAt(index);
        }

        /// <summary>
        /// Draw an item
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();

            //draw background color bar
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected) // set the background of selected item
            {
                Graphics g = e.Graphics;
                Color backgroundColor = ColorTranslator.FromHtml("#D4D4D4");
                Color barColor = Color.WhiteSmoke;

                // The full row is filled first, then the top part over it, leaving a 2-pixel
                // WhiteSmoke strip at the bottom as a separator; with a 30-pixel row the coloured
                // area is 28 pixels high.
                using (SolidBrush bar = new SolidBrush(barColor), background = new SolidBrush(backgroundColor))
                {
                    g.FillRectangle(bar, e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height);
                    g.FillRectangle(background, e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height - 2);
                }
            }
            else // set the background of unselected item
            {
                Graphics g = e.Graphics;
                Color backgroundColor = Color.WhiteSmoke;
                Color barColor = Color.WhiteSmoke;

                using (SolidBrush bar = new SolidBrush(barColor), background = new SolidBrush(backgroundColor))
                {
                    g.FillRectangle(bar, e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height);
                    g.FillRectangle(background, e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height - 2);
                }
            }

            e.DrawFocusRectangle();

            try
            {
                // Windows can request drawing with index -1 for an empty list; the resulting
                // exception is swallowed by the outer catch.
                ListBoxItem item = (ListBoxItem)Items[e.Index];
                Rectangle rect = e.Bounds;

                // A new 24x24 list per paint only serves to scale the item image to that size
                // before drawing; it is disposed once the icon is drawn.
                ImageList imgListSmall = new ImageList();
                imgListSmall.ImageSize = new Size(24, 24);
                Size imageSizeSmall = imgListSmall.ImageSize;

                try
                {
                    // A bad or empty image string only skips the icon; the title and subtitle are
                    // still drawn.
                    using (Image image = Utils.StringToImage(item.Image))
                    {
                        imgListSmall.Images.Add(image);

                        imgListSmall.TransparentColor = Color.Transparent;
                        imgListSmall.ColorDepth = ColorDepth.Depth32Bit;

                        // Icon starts 10 pixels in and 4 down from the row corner.
                        imgListSmall.Draw(e.Graphics, rect.Left + cbWidth + 10, rect.Top + 4, 0);
                    }
                }
                catch { }
                imgListSmall.Dispose();

                using (Font fontTitle = new Font(e.Font, FontStyle.Bold))
                {
                    // Text starts at 24 + 15 = 39 pixels from the left, just right of the icon; the
                    // title is at 2 pixels down and the subtitle at 17, so rows need enough ItemHeight
                    // for both lines.
                    e.Graphics.DrawString(item.Title, fontTitle, Brushes.Black,
                        rect.Left + imageSizeSmall.Width + cbWidth + 15, rect.Top + 2);
                }

                using (Font fontSubTitle = new Font(e.Font, FontStyle.Regular))
                {
                    e.Graphics.DrawString(item.Subtitle, fontSubTitle, Brushes.Gray,
                        rect.Left + imageSizeSmall.Width + cbWidth + 15, rect.Top + 17);
                }

            }
            catch { }

            base.OnDrawItem(e);
        }

        /// <summary>
        /// A structure for item in list
        /// </summary>
        struct ListBoxItem
        {
            public string ID;
            public string Title;
            public string Subtitle;
            public string Image;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="id"></param>
            /// <param name="title"></param>
            /// <param name="subtitle"></param>
            /// <param name="image"></param>
            public ListBoxItem(string id, string title, string subtitle, string image)
            {
                ID = id;
                Title = title;
                Subtitle = subtitle;
                Image = image;
            }
        }
    }
}
