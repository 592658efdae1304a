// Stand-in for NGUI's ByteReader (NGUI library): reads UTF-8 text bytes line by line and as CSV records.
using System.Text;

public class ByteReader
{
    private readonly string text;
    private int offset;

    public ByteReader(byte[] bytes)
    {
        text = bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
    }

    // Reads the next line (without its line break), or null at the end.
    private string ReadLine()
    {
        if (offset >= text.Length) return null;
        int end = text.IndexOf('\n', offset);
        if (end < 0) end = text.Length;
        string line = text.Substring(offset, end - offset).TrimEnd('\r');
        offset = end + 1;
        return line;
    }

    // Reads one CSV record: fields split by commas; a quoted field may hold commas, doubled quotes ("")
    // and line breaks. Blank lines are skipped; null at the end of the text.
    public BetterList<string> ReadCSV()
    {
        string line;
        do
        {
            line = ReadLine();
            if (line == null) return null;
        } while (line.Length == 0);

        var fields = new BetterList<string>();
        var field = new StringBuilder();
        bool quoted = false;
        int i = 0;
        while (true)
        {
            if (i >= line.Length)
            {
                if (!quoted) break;
                line = ReadLine();
                if (line == null) break;
                field.Append('\n');
                i = 0;
                continue;
            }
            char c = line[i++];
            if (quoted)
            {
                if (c != '"') field.Append(c);
                else if (i < line.Length && line[i] == '"') { field.Append('"'); i++; }
                else quoted = false;
            }
            else if (c == '"' && field.Length == 0) quoted = true;
            else if (c == ',') { fields.Add(field.ToString()); field.Length = 0; }
            else field.Append(c);
        }
        fields.Add(field.ToString());
        return fields;
    }
}
