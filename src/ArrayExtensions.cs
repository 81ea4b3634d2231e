namespace System;
/// <summary>
/// 数组的扩展方法
/// </summary>
public static class ArrayExtensions
{
    /// <summary>
    /// 判断数组是否为<c>null</c>或者没有元素.
    /// </summary>
    /// <typeparam name="T">元素类型.</typeparam>
    /// <param name="array">数组.</param>
    /// <returns>为<c>null</c>或者没有元素时返回<c>true</c>.</returns>
    public static bool IsNullOrEmpty<T>(this T[]? array) => array is null || array.Length == 0;
    /// <summary>
    /// 对数组的每个元素依次执行指定的操作.
    /// </summary>
    /// <typeparam name="T">元素类型.</typeparam>
    /// <param name="array">数组.</param>
    /// <param name="action">操作.</param>
    public static void ForEach<T>(this T[] array, Action<T> action) => Array.ForEach(array, action);
}
