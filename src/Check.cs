using System.Runtime.CompilerServices;

namespace System;
/// <summary>
/// 参数检查方法
/// </summary>
public static class Check
{
    /// <summary>
    /// 检查参数不为<c>null</c>.
    /// </summary>
    /// <param name="value">参数值.</param>
    /// <param name="name">参数名,由编译器填入.</param>
    /// <exception cref="ArgumentNullException">value为<c>null</c>.</exception>
    public static void NotNull(object? value, [CallerArgumentExpression(nameof(value))] string? name = null)
    {
        if (value is null) throw new ArgumentNullException(name);
    }
    /// <summary>
    /// 检查参数值在min和max之间,包含两端.
    /// </summary>
    /// <param name="name">参数名.</param>
    /// <param name="value">参数值.</param>
    /// <param name="min">最小值.</param>
    /// <param name="max">最大值.</param>
    /// <exception cref="ArgumentOutOfRangeException">value小于min或大于max.</exception>
    public static void Range(string name, int value, int min, int max)
    {
        if (value < min || value > max) throw new ArgumentOutOfRangeException(name, value, $"必须在{min}和{max}之间.");
    }
}
