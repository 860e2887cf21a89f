using System.Text;

namespace LorroVel.nStations.FrameWork
{
    /// <summary>
    /// Text effects that need no rich-text support from the label.
    /// </summary>
    public static class VisualFX
    {
        /// <summary>
        /// The text struck through: a combining long stroke overlay (U+0336) follows each
        /// character.
        /// </summary>
        public static string StrikeThrough(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;

            StringBuilder sb = new StringBuilder(text.Length * 2);
            foreach (char c in text)
            {
                sb.Append(c);
                sb.Append('\u0336');
            }
            return sb.ToString();
        }
    }
}
