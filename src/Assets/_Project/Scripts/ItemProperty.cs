/*
 * Bit flags for items; an item may combine several, and a rule requires all of its flags to be
 * set.
 */
using System;

[Flags]
public enum ItemProperty
{
    Fluid = 1 << 0,
    Container = 1 << 1,
    Food = 1 << 2,
    Tool = 1 << 3,
    Component = 1 << 4,
    Explosive = 1 << 5,

    RadioActive = 1 << 6,
    Nuke = 1 << 7,
    Organic = 1 << 8,
    Extinguishing = 1 << 9,
    LifeGiving = 1 << 10,
    Threat = 1 << 11,
    Distract = 1 << 12,
}
