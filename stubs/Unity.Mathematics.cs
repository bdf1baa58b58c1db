// Stand-in for Unity.Mathematics: only the vector types the game's scripts use, compared by value.
namespace Unity.Mathematics
{
    /// <summary>
    /// Here == gives bool; in Unity.Mathematics it gives a bool2.
    /// </summary>
    public record struct int2(int x, int y);

    public record struct float2(float x, float y);
}
