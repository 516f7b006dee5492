// Stand-in for Unity's TextMeshPro assembly, which cannot be had here. It holds only the members
// that the plug-in and its hosts call.
using System.Runtime.CompilerServices;

namespace TMPro
{
    /// <summary>
    /// Stand-in for the base class of the TextMeshPro text components: it only holds its text.
    /// </summary>
    public class TMP_Text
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

        /// <summary>
        /// Sets the text shown without going through the text property.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetText(string sourceText)
        {
            shown = sourceText;
        }
    }

    /// <summary>
    /// Stand-in for the TextMeshPro component drawn on a UI canvas.
    /// </summary>
    public class TextMeshProUGUI : TMP_Text
    {
    }

    /// <summary>
    /// Stand-in for the TextMeshPro component drawn in the scene.
    /// </summary>
    public class TextMeshPro : TMP_Text
    {
    }
}
