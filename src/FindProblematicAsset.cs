/// <summary>
/// Empty class with no members, so it declares only a type name.
/// </summary>
public class FindProblematicAsset
{
}
