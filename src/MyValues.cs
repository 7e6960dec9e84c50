/// <summary>
/// Shared values; imported by GameControl and GameInfo.
/// </summary>
namespace MyValues
{
}
