/*
 * Editor-only assert and log entry points whose bodies are empty. Methods marked
 * Conditional("UNITY_EDITOR") have their calls removed by the compiler, arguments included, when
 * that symbol is not defined. The last WLog overload has no such attribute, so its calls always
 * compile but do nothing.
 */
using System.Diagnostics;

public class DebugUtils
{
    /// <summary>
    /// In builds without UNITY_EDITOR, argument expressions at call sites, such as built message
    /// strings, are not evaluated.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    static public void Assert(bool comparison, string message = "")
    {
    }

    /// <summary>
    /// 弱检查模式
    /// </summary>
    /// <param name="comparison"></param>
    /// <param name="message"></param>
    [Conditional("UNITY_EDITOR")]
    static public void WeakAssert(bool comparison, string message = "")
    {
    }

    /// <summary>
    /// 弱Assert
    /// </summary>
    /// <param name="comparison"></param>
    /// <param name="message"></param>
    [Conditional("UNITY_EDITOR")]
    static public void WeakAssert(bool comparison, string message, params object[] args)
    {
    }

    [Conditional("UNITY_EDITOR")]
    static public void NLog(string message, params object[] args)
    {
    }

    /// <param name="message"></param>
    [Conditional("UNITY_EDITOR")]
    static public void NLog(object message)
    {
    }

    /// <param name="message"></param>
    [Conditional("UNITY_EDITOR")]
    static public void ELog(object message)
    {
    }

    /// <param name="message"></param>
    [Conditional("UNITY_EDITOR")]
    static public void WLog(object message)
    {
    }

    /// <param name="message"></param>
    /// <param name="args"></param>
    static public void WLog(string message, params object[] args)
    {
    }
}
