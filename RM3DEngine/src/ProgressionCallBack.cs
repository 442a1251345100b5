/*
 * Callback that receives i and nb and returns a bool.
 */
namespace RM3DEngine
{
	public delegate bool	ProgressionCallBack(int i, int nb);
}
