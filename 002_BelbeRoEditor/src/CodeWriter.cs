using System.Text;

namespace BelbeRo.Editor.Generators
{
    /// <summary>
    /// Writes source text line by line; the lines between BeginBlock and EndBlock are indented one
    /// level more.
    /// </summary>
    internal class CodeWriter
    {
        private const string INDENT = "    ";

        public StringBuilder buffer = new StringBuilder();

        private int indentLevel = 0;

        public void WriteLine()
        {
            buffer.AppendLine();
        }

        public void WriteLine(string text)
        {
            for (int i = 0; i < indentLevel; i++)
                buffer.Append(INDENT);
            buffer.AppendLine(text);
        }

        public void BeginBlock()
        {
            WriteLine("{");
            indentLevel++;
        }

        public void EndBlock()
        {
            indentLevel--;
            WriteLine("}");
        }
    }
}
