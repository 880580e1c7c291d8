/// <summary>
/// Rows end at \r\n or \n, cells are split at tabs. A newline at the end of the text starts no row.
/// </summary>
public class TabDelimitedTableReader {
    private string[] _rows;
    private int _rowCount;

    public TabDelimitedTableReader(string text) {
        _rows = text.Replace("\r\n", "\n").Split('\n');
        _rowCount = _rows.Length;
        if (_rows[_rowCount - 1].Length == 0) {
            _rowCount--;
        }
    }

    public int rowCount {
        get { return _rowCount; }
    }

    public string[] GetRow(int row) {
        return _rows[row].Split('\t');
    }
}
