using System;

/// <summary>
/// Which of the two launch angles of a jump path work (Small: the steeper, Large: the flatter).
/// </summary>
[Flags]
public enum PlatformJumpMask
{
	None = 0,
	Small = 1,
	Large = 2,
	Both = Small | Large
}
