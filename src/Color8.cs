/// <summary>
/// Declares an empty value type that has no fields or members.
/// </summary>
public struct Color8 {
}
