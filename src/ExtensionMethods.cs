// Imported by the pawn and queen analyzers; nothing in it is used.
namespace ExtensionMethods
{
}
