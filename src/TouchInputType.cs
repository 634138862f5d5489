/// <summary>
/// One bit per kind of input, so several kinds combine with '|'. Data casts ints to it: 1 Left,
/// 2 Right, 4 Up, 8 Down, 16 Touch (in the order the Education table lists them), then Button,
/// Toggle, Dialogue and Escape.
/// </summary>
[System.Flags]
public enum TouchInputType
{
    None = 0,
    Left = 1,
    Right = 2,
    Up = 4,
    Down = 8,
    Touch = 16,
    Button = 32,
    Toggle = 64,
    Dialogue = 128,
    Escape = 256
}
