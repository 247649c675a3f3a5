/*
 * Bit flags for interactables; a rule matches only when all of its required flags are set.
 */
using System;

[Flags]
public enum InteractableProperty
{
    Burning = 1 << 0,
    Hot = 1 << 1,
    Person = 1 << 2,
    Software = 1 << 3
}
