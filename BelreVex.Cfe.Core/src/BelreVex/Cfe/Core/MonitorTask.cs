using BelreVex;

namespace BelreVex.Cfe.Core
{
  /// <summary>
  /// Tarea de monitoreo
  /// </summary>
  public class MonitorTask : ITask
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public MonitorTask()
    {
      // Inicializa DAL y BRL
      InitializationUtils.InitializeDalAndBrl();
    }
    
    /// <inheritdoc />
    public void Work()
    {
      // TrxService must be assigned before Work runs, because both log entries use its Logger and
      // put its Name into the message.
      TrxService.Logger.Info(string.Format(MessagesDefinitions.Core.MonitorTask_ServiceToExecute, TrxService.Name));
      // El servicio está operativo...
      TrxService.Logger.Info(string.Format(MessagesDefinitions.Core.MonitorTask_ServiceOperational, TrxService.Name));
    }

    /// <summary>
    /// Servicio a monitorear
    /// </summary>
    public ITrxService TrxService { get; set; }
  }
}
