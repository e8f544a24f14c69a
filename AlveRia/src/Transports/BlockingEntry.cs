using NetMQ.Core.Utils;

namespace AlveRia.Transports
{
	/// <summary>
	/// A single entry for tracking metrics related to queue processing times from enqueue to 
	/// dequeue.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public struct BlockingEntry<T>
	{
		/// <summary>
		/// The dequeued item; the two timing fields that follow describe its time in the queue.
		/// </summary>
		public T input;
		/// <summary>
		/// The time since the queue has been compelted
		/// </summary>
		public double waitTime;
		/// <summary>
		/// The time since enqueue to dequeue.
		/// </summary>
		public double processTime;
	}
}
