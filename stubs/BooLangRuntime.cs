// Stand-in for Boo.Lang.Runtime: the scripts import the namespace and use nothing in it.
namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
	}
}
