using System;

/// <summary>
/// Names the scripting define symbol a class is written for (read by the build tools, no effect at run time).
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class MacroDependencyAttribute : Attribute
{
    public readonly string Macro;

    public MacroDependencyAttribute(string macro)
    {
        Macro = macro;
    }
}
