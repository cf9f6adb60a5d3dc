/// <summary>
/// A chunk of generated level data; the ChunkUpdated delegate passes it.
/// </summary>
public class Chunk
{
}
