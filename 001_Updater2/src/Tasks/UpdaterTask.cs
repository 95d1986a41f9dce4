using System;
using System.Net;

namespace Updater2.Tasks
{
	/// <summary>
	/// Podstawa zadań aktualizatora: tworzy i uruchamia zadanie, a jego wynik, postęp i log przekazuje do generatora (okna programu).
	/// </summary>
	public abstract class UpdaterTask
	{
		/// <summary>
		/// Przyczyna niepowodzenia zadania.
		/// </summary>
		public enum ErrorCode
		{
			Canceled,
			NoInternet,
			Unknown,
			NoFileOnServer,
		}

		/// <summary>
		/// Odbiorca zdarzeń zadań.
		/// </summary>
		public interface ITaskGenerator
		{
			void OnSuccess(UpdaterTask task);
			void OnFailed(UpdaterTask task);
			void OnProgressBegin(UpdaterTask task);
			void OnProgressUpdate(UpdaterTask task);
			void OnProgressEnd(UpdaterTask task);
			void OnLog(string format, params object[] parameters);
		}

		/// <summary>
		/// Sterowanie uruchomionym zadaniem.
		/// </summary>
		public class TaskControler
		{
			private volatile bool _cancel;

			public TaskControler(Type taskType)
			{
				TaskType = taskType;
			}

			/// <summary>
			/// Typ zadania.
			/// </summary>
			public Type TaskType { get; private set; }

			/// <summary>
			/// Żądanie przerwania zadania.
			/// </summary>
			public bool Cancel
			{
				get { return _cancel; }
				set { _cancel = value; }
			}
		}

		/// <summary>
		/// Postęp zadania.
		/// </summary>
		public class TaskProgress
		{
			public int CurrentValue { get; internal set; }

			public int MaxValue { get; internal set; }
		}

		private ITaskGenerator _generator;

		/// <summary>
		/// Identyfikator zadania: nazwa jego typu.
		/// </summary>
		public string Id
		{
			get { return GetType().Name; }
		}

		/// <summary>
		/// Kod błędu, gdy zadanie się nie powiodło.
		/// </summary>
		public ErrorCode Code { get; private set; }

		public TaskProgress Progress { get; private set; }

		protected TaskControler Controler { get; private set; }

		/// <summary>
		/// Tworzy zadanie podanego typu i uruchamia je z parametrami.
		/// </summary>
		public static TaskControler Start(ITaskGenerator generator, Type taskType, params object[] parameters)
		{
			var task = (UpdaterTask)Activator.CreateInstance(taskType);
			task._generator = generator;
			task.Progress = new TaskProgress();
			task.Controler = new TaskControler(taskType);
			task.Run(parameters);
			return task.Controler;
		}

		protected abstract void Run(params object[] parameters);

		/// <summary>
		/// Adres pliku na serwerze aktualizacji.
		/// </summary>
		protected static string ServerFileAddress(string fileName)
		{
			return UpdateSettings.Instance.UpdateServerAddress.TrimEnd('/') + "/" + fileName;
		}

		protected void Log(string format, params object[] parameters)
		{
			_generator.OnLog(format, parameters);
		}

		protected void OnSuccess()
		{
			_generator.OnSuccess(this);
		}

		protected void OnFailed(ErrorCode code)
		{
			Code = code;
			_generator.OnFailed(this);
		}

		/// <summary>
		/// Kończy zadanie sieciowe kodem błędu odpowiadającym wyjątkowi.
		/// </summary>
		protected void OnNetworkFailed(Exception e)
		{
			var webException = e as WebException;
			var response = webException == null ? null : webException.Response as HttpWebResponse;
			Log("Błąd połączenia z serwerem aktualizacji: {0}", e.Message);
			if (response != null && response.StatusCode == HttpStatusCode.NotFound)
				OnFailed(ErrorCode.NoFileOnServer);
			else if (webException != null && (webException.Status == WebExceptionStatus.ConnectFailure || webException.Status == WebExceptionStatus.NameResolutionFailure))
				OnFailed(ErrorCode.NoInternet);
			else
				OnFailed(ErrorCode.Unknown);
		}

		protected void OnProgressBegin(int maxValue)
		{
			Progress.MaxValue = maxValue;
			Progress.CurrentValue = 0;
			_generator.OnProgressBegin(this);
		}

		protected void OnProgressUpdate(int currentValue)
		{
			Progress.CurrentValue = currentValue;
			_generator.OnProgressUpdate(this);
		}

		protected void OnProgressEnd()
		{
			_generator.OnProgressEnd(this);
		}
	}
}
