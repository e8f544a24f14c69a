/*
 * Adapts typed tray operations to an OperationTracker's LaunchExclusive under a name and id,
 * binding the tray description into the call and casting the object result back to T. A
 * TaskCanceledException yields default(T), which is null for class types and false for bool.
 */
using Common.LoggerWrapper;
using Common.Shared;
using NotificationService;
using ZaldeRio.Interfaces;
using System.Threading.Tasks;
using TrayData;


namespace ZaldeRio.Wrapper
{
	public class OperationLauncher<TrayDescriptionType> where TrayDescriptionType : ITrayItemsContainer
	{
		public delegate Ret ExclusiveOp<Ret>(TaskHelper th, TrayDescriptionType trayDesc);

		private readonly OperationTracker<object> _heavyOpsModerator;

		public OperationLauncher()
		{
			_heavyOpsModerator = new OperationTracker<object>(NotificationManager.Instance);
		}
		public T LaunchExclusive<T>(TrayDescriptionType description, string opName, string opID, ExclusiveOp<T> op) where T:new()
		{
			try
			{
				return (T)_heavyOpsModerator.LaunchExclusive(th => op(th, description), opName, opID);
			}
			catch (TaskCanceledException)
			{
				return default(T);
			}
			
		}
		
		public bool CancelOperation(string operationId)
		{
			return _heavyOpsModerator.Cancel(operationId);
		}
	}
}
