// Stand-in for Unity's UnityEngine.UI assembly, which cannot be had here. It holds only the members
// that the plug-in calls.
using System.Runtime.CompilerServices;

namespace UnityEngine.UI
{
    /// <summary>
    /// Stand-in for Unity's UI text component: it only holds its text.
    /// </summary>
    public class Text
    {
        private string shown;

        /// <summary>
        /// The text shown. The setter is not inlined, so a Harmony patch on it always runs.
        /// </summary>
        public virtual string text
        {
            get
            {
                return shown;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                shown = value;
            }
        }
    }
}
