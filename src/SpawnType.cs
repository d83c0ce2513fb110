/// <summary>
/// Kinds of scenery piece; GameScene gives each kind its own starting piece and pooled prefabs.
/// </summary>
public enum SpawnType
{
    Rail,
    Mountain,
    Hills,
    Sky
}
