/*
 * Holds the per-provider Dequeue size that TaskBus.Receive passes on; it is 30 unless MaxSize is
 * set, and any int is accepted.
 */
namespace Feather.Core
{
	using Core.SetUp;

	public sealed class TaskBusOption
	{
		// fields :
		private static readonly int MAX_SIZE = 30;
		private int __recvSize = MAX_SIZE;

		// constructors :

		public TaskBusOption()
		{
		}

		// properties :

		public int MaxSize
		{
			get
			{
				return (this.__recvSize);
			}
			set
			{
				this.__recvSize = value;
			}
		}
	}
}
