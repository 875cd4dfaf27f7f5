/// <summary>
/// Layer numbers; Player2Layer is the layer the match effects on players use (also set as 16 directly).
/// </summary>
public static class GameObjectLayer
{
    public const int Player2Layer = 16;
}
