// Stand-in for the Lantedor SDK's helpers and resources: argument guard, collection extension,
// texts by id and images (a blank placeholder, as the art is missing).
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Lantedor.Sentinel.Common.Enumerations.Images;

namespace Lantedor.Epsilon.Common.Interfaces.Resource
{
    public static class Guard
    {
        public static void ArgumentNotNull(object argument, string name)
        {
            if (argument == null)
            {
                throw new ArgumentNullException(name);
            }
        }
    }
}

namespace Lantedor.Collections.Generic
{
    public static class CollectionExtensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }
    }
}

namespace Lantedor.Sentinel.Resources
{
    /// <summary>The texts of the user interface, by id.</summary>
    public static class TLanguage
    {
        private static readonly Dictionary<int, string> s_texts = new Dictionary<int, string>
        {
            [1492] = "Agents",
            [4720] = "Statistics",
            [5712] = "Any network card",
        };

        public static string GetString(int id) => s_texts[id];
    }

    public static class ImageProvider
    {
        private static readonly ImageSource s_blank =
            BitmapSource.Create(16, 16, 96, 96, PixelFormats.Bgra32, null, new byte[16 * 16 * 4], 16 * 4);

        /// <summary>Gets the image: a blank 16x16 placeholder for each.</summary>
        public static ImageSource GetImageSource(SmallImage image) => s_blank;
    }
}
