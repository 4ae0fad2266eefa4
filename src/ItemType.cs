/*
 * A flags enum whose one member, STATS, is bit 1, so values combine with bitwise or.
 */
using System;

[Flags]
public enum ItemType
{
    STATS = 1
}
