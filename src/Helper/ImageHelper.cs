using System.Drawing;
using System.Windows.Forms;

namespace id.go.torlator.fenlerio.bbm.Helper
{
    class ImageHelper
    {
        /// <summary>
        /// The file icons of the list views, in the order pdf, xls, doc, image (blank placeholders).
        /// </summary>
        public ImageList ListViewIcon()
        {
            var imageList = new ImageList { ImageSize = new Size(48, 48) };
            foreach (var key in new[] { "pdf", "xls", "doc", "image" })
                imageList.Images.Add(key, new Bitmap(48, 48));
            return imageList;
        }
    }
}
