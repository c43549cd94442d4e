// Stand-in for the Vexe inspector kit's namespace, which ADController.cs imports and does not use.
namespace Vexe.Runtime.Types
{
}
