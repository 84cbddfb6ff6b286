/*
 * Gives the calling thread's current UI culture, read anew on every access and never cached.
 */
using System.Globalization;

namespace Facility.Express
{
    /// <summary>
    /// 当前系统语言
    /// </summary>
    public static class CultureManager
    {
        public static CultureInfo Instance
        {
            get
            {
                return CultureInfo.CurrentUICulture;
            }
        }
    }
}
