using System;

/// <summary>
/// NguiAnim colour-change settings block. NguiAnim only declares the field (nColorIn); no member of
/// it is read yet.
/// </summary>
[Serializable]
public class nColorIn
{
}
