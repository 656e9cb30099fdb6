/*
 * Split command whose Run has an empty body, so choosing it does nothing.
 */
using MidaTor.AddinInterface;
using UMD=MidaTor.Core.FileFormat.UMD;


namespace MidaTor.Commands
{
	public class SplitCommand : ICommand
	{
		public void Run()
		{
		}
	}
}
