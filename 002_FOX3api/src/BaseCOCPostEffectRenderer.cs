/// <summary>
/// Abstract base shared by the circle-of-confusion renderers below; it adds no members of its own.
/// </summary>
public abstract class BaseCOCPostEffectRenderer : BasePostEffectRenderer
{
}
