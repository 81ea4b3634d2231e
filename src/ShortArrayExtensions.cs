using System.Text;

namespace System;
/// <summary>
/// 用于数组对象的时间扩展方法
/// </summary>
public static class ShortArrayExtensions
{
    /// <summary>
    /// 将活动的数据看做BCD格式数据,并尝试转化为DateTime对象
    /// </summary>
    /// <param name="array">数组.</param>
    /// <param name="format">字符串格式, 由三段以<c>-</c>分隔的四字符格式组成,例如05-7-25 05:44:48时<c>~</c>yyMM-ddHH-mmss
    /// </param>
    /// <param name="headOfYear">年份百位,是19还是20.</param>
    /// <returns>识别出来的DateTime,前提是数据满足判定条件,否则返回<c>null</c></returns>
    public static DateTime? ToDateTimeByBCD(this short[] array, string format = "yyMM-ddHH-mmss", int headOfYear = 20)
    {
        // The stream wraps the array, so reading starts at its first word and needs at least three
        // words.
        var stream = new ShortMemoryStream(array);
        return stream.ReadDateTimeByBCD(format, headOfYear);
    }
    /// <summary>
    /// 将活动的数据看做Encoding格式字符,并尝试转化为DateTime对象
    /// </summary>
    /// <param name="array">数组.</param>
    /// <param name="encoding">编码方式,默认<see cref="Encoding.ASCII"/>.</param>
    /// <param name="format">格式化字符串,格式化字符串的长度<b>必须</b>是偶数.</param>
    /// <returns>识别出来的DateTime,前提是数据满足判定条件,否则返回<c>null</c></returns>
    public static DateTime? ToDateTimeByString(this short[] array, Encoding? encoding = default, string format = "yyyyMMddHHmmss")
    {
        var stream = new ShortMemoryStream(array);
        // A null encoding falls back to ASCII here, while the stream method itself rejects null.
        return stream.ReadDateTimeByString(encoding ?? Encoding.ASCII, format);
    }

}
