using System;
using System.Runtime.Serialization;

/// <summary>
///     框架异常
/// </summary>
[Serializable]
public class FrameworkException : Exception
{
    /// <summary>
    ///     构造函数
    /// </summary>
    public FrameworkException()
    {
    }

    /// <summary>
    ///     构造函数
    /// </summary>
    public FrameworkException(string message)
        : base(message)
    {
    }

    /// <summary>
    ///     构造函数
    /// </summary>
    public FrameworkException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    /// <summary>
    ///     构造函数
    /// </summary>
    protected FrameworkException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
