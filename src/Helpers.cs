/*
 * Plain descriptors for areas and levels, each holding an ID, a display name and a background
 * color; DataAccess uses both the Name and the ID of an AreaItem.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalmeTro
{
    public class AreaItem
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public Color Bkcolor { get; set; }
        
    }

    public class LevelItem
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public Color Bkcolor { get; set; }
    }
}
