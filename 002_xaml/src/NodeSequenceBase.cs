/// <summary>
/// Base of the sequences of tree nodes (VisualAncestors); each subclass gives its own walk.
/// </summary>
internal abstract class NodeSequenceBase<T>
{
}
