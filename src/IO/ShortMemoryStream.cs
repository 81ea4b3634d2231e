namespace System.IO;
/// <summary>
/// 以short(16位字)为单位的内存数据流,一个字对应上位机与下位机之间的一个寄存器.
/// </summary>
/// <remarks>
/// 写入总是追加到末端,读取从<see cref="Position"/>开始.
/// </remarks>
public class ShortMemoryStream
{
    private readonly List<short> words;
    /// <summary>
    /// 创建一个空的数据流,用于写入.
    /// </summary>
    public ShortMemoryStream() => words = new List<short>();
    /// <summary>
    /// 创建一个包含数组全部数据的数据流,从第一个字开始读取.
    /// </summary>
    /// <param name="array">数组.</param>
    public ShortMemoryStream(short[] array) => words = new List<short>(array);
    /// <summary>
    /// 数据流中字的个数.
    /// </summary>
    public int Length => words.Count;
    /// <summary>
    /// 下一个要读取的字的索引.
    /// </summary>
    public int Position { get; private set; }
    /// <summary>
    /// 将一个字写入到数据流末端.
    /// </summary>
    /// <param name="value">值.</param>
    public void Write(short value) => words.Add(value);
    /// <summary>
    /// 将数组中的一段写入到数据流末端.
    /// </summary>
    /// <param name="buffer">数组.</param>
    /// <param name="offset">数组中开始的索引.</param>
    /// <param name="count">字的个数.</param>
    public void Write(short[] buffer, int offset, int count) => words.AddRange(new ArraySegment<short>(buffer, offset, count));
    /// <summary>
    /// 尝试读取<see cref="Position"/>处的字,读取后<see cref="Position"/>后移.
    /// </summary>
    /// <param name="value">读取到的值.</param>
    /// <returns>已经到达数据流末端时返回<c>false</c>.</returns>
    public bool TryRead(out short value)
    {
        if (Position >= words.Count)
        {
            value = 0;
            return false;
        }
        value = words[Position++];
        return true;
    }
    /// <summary>
    /// 将数据流中的全部字复制到新的数组.
    /// </summary>
    /// <returns>新的数组.</returns>
    public short[] ToArray() => words.ToArray();
}
