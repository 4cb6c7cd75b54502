using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// The first field of every slab struct.
/// </summary>
public struct SlabHeader {
    public bool allocated;
}

/// <summary>
/// Hands out slots of T, reusing freed ones. T starts with a SlabHeader.
/// </summary>
public unsafe class SlabAllocator<T> where T : unmanaged {
    public readonly Slabs<T> slabs = new();
    private readonly Stack<IntPtr> freed = new();

    /// <summary>
    /// A zeroed slot, marked allocated.
    /// </summary>
    public T* allocate() {
        var slot = freed.Count > 0 ? (T*)freed.Pop() : slabs.grow();
        *slot = default;
        ((SlabHeader*)slot)->allocated = true;
        return slot;
    }

    public void free(T* slot) {
        ((SlabHeader*)slot)->allocated = false;
        freed.Push((IntPtr)slot);
    }
}

/// <summary>
/// Slots in fixed-size chunks of unmanaged memory, so a pointer to a slot stays valid while the slabs
/// live.
/// </summary>
public unsafe class Slabs<T> where T : unmanaged {
    private const int SLAB_SIZE = 256;

    private readonly List<IntPtr> chunks = new();

    /// <summary>
    /// Slots handed out so far, freed ones included.
    /// </summary>
    public int size;

    public T* get(int i) {
        return (T*)chunks[i / SLAB_SIZE] + i % SLAB_SIZE;
    }

    internal T* grow() {
        if (size % SLAB_SIZE == 0) chunks.Add((IntPtr)NativeMemory.AllocZeroed(SLAB_SIZE, (nuint)sizeof(T)));
        return get(size++);
    }

    ~Slabs() {
        foreach (var chunk in chunks) NativeMemory.Free((void*)chunk);
    }
}
