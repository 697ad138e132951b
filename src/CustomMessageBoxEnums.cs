/// <summary>
/// The Win32 MessageBox button sets (MB_OK and the others), OR'd into uType.
/// </summary>
public enum CustomMessageBoxButtons : uint
{
    OK = 0x0,
    OKCancel = 0x1,
    AbortRetryIgnore = 0x2,
    YesNoCancel = 0x3,
    YesNo = 0x4,
    RetryCancel = 0x5,
    CancelTryContinue = 0x6
}

/// <summary>
/// The Win32 MessageBox icons (MB_ICONERROR and the others), OR'd into uType beside the buttons.
/// </summary>
public enum CustomMessageBoxIcons : uint
{
    None = 0x0,
    Error = 0x10,
    Question = 0x20,
    Warning = 0x30,
    Information = 0x40
}

/// <summary>
/// The button the Win32 MessageBox returns (IDOK and the others).
/// </summary>
public enum CustomMessageBoxResult
{
    OK = 1,
    CANCEL = 2,
    ABORT = 3,
    RETRY = 4,
    IGNORE = 5,
    YES = 6,
    NO = 7,
    TRYAGAIN = 10
}
