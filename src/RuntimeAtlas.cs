/*
 * Hands out numbered cells of a square texture grid with gridElements cells per side. TakeSlot
 * reuses the most recently freed index before advancing curIndex, and Count tracks the cells in
 * use.
 */
using System.Collections.Generic;
using UnityEngine;

public class RuntimeAtlas
{
    public Texture2D texture;
    public nint atlasPtr;
    public int gridElements;
    public int atlasIndex;
    private int curIndex = 0;
    private int slotCount = 0;
    private Stack<int> m_freeSlots = new Stack<int>();

    public Vector2 TexSize
    {
        // This is the pixel size of one cell: a 1024x1024 texture with gridElements 8 gives
        // 128x128.
        get { return new Vector2(texture.width, texture.height) / gridElements; }
    }

    public Vector2 GridElementSize
    {
        // TexSize is already one cell's pixel size.
        get { return TexSize; }
    }

    public Vector2 RectSize
    {
        // This is the cell size in 0–1 texture coordinates, so gridElements 8 gives 0.125 per
        // side.
        get { return Vector2.one / gridElements; }
    }

    public int Count
    {
        get { return slotCount; }
    }

    public int Capacity
    {
        get { return gridElements * gridElements; }
    }

    public RuntimeAtlas(Texture2D texture, nint atlasPtr, int gridElements, int atlasIndex)
    {
        this.texture = texture;
        this.atlasPtr = atlasPtr;
        this.gridElements = gridElements;
        this.atlasIndex = atlasIndex;

        curIndex = 0;
    }

    public int TakeSlot()
    {
        int free = 0;
        if (m_freeSlots.Count > 0)
            free = m_freeSlots.Pop();
        else
        {
            free = curIndex;
            curIndex++;
        }
        slotCount++;

        return free;
    }

    public void FreeSlot(int index)
    {
        slotCount -= 1;

        m_freeSlots.Push(index);
    }

    /// <summary>
    /// Returns the atlas to its new state: numbering restarts at zero and freed indexes are
    /// dropped.
    /// </summary>
    public void Reset()
    {
        curIndex = 0;
        slotCount = 0;
        m_freeSlots.Clear();
    }
}
