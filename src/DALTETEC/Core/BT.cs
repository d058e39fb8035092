// The namespace BT is imported by several scripts, which use nothing from it.
namespace BT
{
}
