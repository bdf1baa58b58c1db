/// <summary>
/// One cell of the block matrix
/// </summary>
public struct block
{
    public int id; //Tile id: what the cell shows and whether it can be collided with
    /// <summary>
    /// Index into BlockTileSelector.blockTypes; id is derived from it.
    /// </summary>
    public int blockType;
    public bool isActive; //e.g. vault is currently open
}
