// Stand-in for the Reorderable editor attribute: shows an array field as a reorderable list in the inspector; no
// effect outside the editor.
using System;

[AttributeUsage(AttributeTargets.Field)]
public class ReorderableAttribute : Attribute { }
