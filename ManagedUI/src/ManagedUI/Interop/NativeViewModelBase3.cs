/*
 * Base view model over a native editable rotation-axis model that owns a handle to that model and
 * a model observer handle. It raises PropertyChanged and ErrorsChanged for bindings through
 * handlers kept in private delegate fields. It also keeps a deduplicated chain of property
 * destroyer actions for derived classes. Dispose() runs Dispose(true) and suppresses finalization,
 * and that path destroys the native model, then disposes the observer handle, then the model
 * handle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using std;

namespace ManagedUI.Interop
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public partial class NativeViewModelBase3 : IViewModelBase, IDisposable
	{
		public virtual event PropertyChangedEventHandler PropertyChanged
		{
			// Synchronized locks on this instance, so concurrent subscribes and unsubscribes
			// cannot overwrite each other's combined delegate.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_PropertyChangedHandler = (PropertyChangedEventHandler)Delegate.Combine(this.m_PropertyChangedHandler, value);
				GC.KeepAlive(this);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_PropertyChangedHandler = (PropertyChangedEventHandler)Delegate.Remove(this.m_PropertyChangedHandler, value);
				GC.KeepAlive(this);
			}
		}

		[SpecialName]
		protected virtual void raise_PropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			// Copying the handler to a local first means an unsubscribe on another thread between
			// the null check and the call cannot cause a null invocation.
			PropertyChangedEventHandler propertyChangedEventHandler = this.m_PropertyChangedHandler;
			if (propertyChangedEventHandler != null)
			{
				propertyChangedEventHandler(sender, args);
			}
		}

		public virtual void RaisePropertyChanged(string propertyName)
		{
			this.raise_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		public virtual bool HasErrors
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get;
		}

		public virtual event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_ErrorsChangedHandler = (EventHandler<DataErrorsChangedEventArgs>)Delegate.Combine(this.m_ErrorsChangedHandler, value);
				GC.KeepAlive(this);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_ErrorsChangedHandler = (EventHandler<DataErrorsChangedEventArgs>)Delegate.Remove(this.m_ErrorsChangedHandler, value);
				GC.KeepAlive(this);
			}
		}

		[SpecialName]
		protected virtual void raise_ErrorsChanged(object sender, DataErrorsChangedEventArgs args)
		{
			EventHandler<DataErrorsChangedEventArgs> eventHandler = this.m_ErrorsChangedHandler;
			if (eventHandler != null)
			{
				eventHandler(sender, args);
			}
		}

		public void RaiseErrorsChanged(string propertyName)
		{
			this.raise_ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
		}

		public bool IsInvalid
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get;
		}

		[Browsable(false)]
		public unsafe IProcessHoleManager.IEditableRotationAxis* RawNativeModel
		{
			// Returns the pointer without giving up ownership: m_spNativeModel still holds it and
			// Dispose disposes that handle, so the pointer should not be used after disposal.
			get
			{
				IProcessHoleManager.IEditableRotationAxis* result = this.m_spNativeModel.get();
				GC.KeepAlive(this);
				return result;
			}
		}

		/// <summary>
		/// Adds destroyer only when an equal delegate (same target and method) is not already in
		/// the chain, so registering A twice leaves the chain as just A. Delegate.Combine with a
		/// null chain yields destroyer itself.
		/// </summary>
		protected void RegisterPropertyDestroyer(Action destroyer)
		{
			if (this.m_PropertyDestroyer == null || Array.LastIndexOf<Delegate>(this.m_PropertyDestroyer.GetInvocationList(), destroyer) == -1)
			{
				this.m_PropertyDestroyer = (Action)Delegate.Combine(this.m_PropertyDestroyer, destroyer);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// When disposing is false the method returns at once, so the finalizer path touches none
		/// of the native handles. Otherwise each step sits in a finally, so the handles are still
		/// disposed if destroying the native model throws.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			if (!disposing)
			{
				return;
			}
			try
			{
				this.DestroyNativeModel();
			}
			finally
			{
				try
				{
					this.m_spModelObserver.Dispose();
				}
				finally
				{
					try
					{
						this.m_spNativeModel.Dispose();
					}
					finally
					{
					}
				}
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}

		public static string IsInvalidPropertyName;

		public static string ErrorSeverity;

		public static string WarningSeverity;

		public static string InformationSeverity;

		private PropertyChangedEventHandler m_PropertyChangedHandler;

		private EventHandler<DataErrorsChangedEventArgs> m_ErrorsChangedHandler;

		protected readonly NativeModelHandle3 m_spNativeModel;

		protected unsafe IObservableModelProxy* m_pModelProxy;

		protected bool m_InPropertyDestroyer;

		private readonly ModelObserverHandle2 m_spModelObserver;

		private bool m_IsDisposed;

		private Action m_PropertyDestroyer;
	}
}
