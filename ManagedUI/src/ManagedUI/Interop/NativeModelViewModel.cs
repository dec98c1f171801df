/*
 * Wraps a native hole-feature model so it can be bound in the UI. The NativeModelViewModel
 * constructor stores the model in a NativeHoleFeatureHandle. It also registers
 * RaisePropertyChanged as the native observer callback, so native changes reach bindings as
 * PropertyChanged. Derived classes register destroyer delegates for their properties. Dispose
 * calls each destroyer with null, resets the observer and the native handle, then disposes both
 * holders. The two sealed holders keep raw native storage and call GC.KeepAlive so the object
 * stays reachable while its pointer is in use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Input;
using ManagedUI.Interop;
using std;

public sealed partial class NativeHoleFeatureHandle : IDisposable
{
	/// <summary>
	/// Points at native storage whose first field is the feature reference; GetFeatureReference and
	/// op_MemberSelection both read that field.
	/// </summary>
	private unsafe NativeHoleReferenceHandle* pPtr;

	public unsafe IToolpathHoleFeatureReference* GetFeatureReference()
	{
		IToolpathHoleFeatureReference* result = *(IToolpathHoleFeatureReference**)pPtr;
		// Keeps this object reachable until the pointer read has finished, so collection cannot
		// end its lifetime while pPtr is in use.
		GC.KeepAlive(this);
		return result;
	}

	/// <summary>
	/// Returns the same value as GetFeatureReference, read the same way.
	/// </summary>
	public unsafe IToolpathHoleFeatureReference* op_MemberSelection()
	{
		IToolpathHoleFeatureReference* result = *(IToolpathHoleFeatureReference**)pPtr;
		GC.KeepAlive(this);
		return result;
	}

	public unsafe void reset()
	{
		// Resets the native storage in place; pPtr itself is unchanged, so later reads still go
		// through the same storage.
		NativeMethods.ResetHoleFeature(pPtr);
		GC.KeepAlive(this);
	}

	[HandleProcessCorruptedStateExceptions]
	protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		// The public Dispose passes true and takes the DisposeNative branch; a call with false
		// takes FinalizeNative instead.
		if (disposing)
		{
			DisposeNative();
			return;
		}
		FinalizeNative();
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		// Called only after DisposeNative has run, so the finalizer does not run for an object
		// already disposed.
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}

public sealed partial class NativeModelObserverPointer : IDisposable
{
	private unsafe NativeObserverData* pPtr;

	[HandleProcessCorruptedStateExceptions]
	protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			DisposeNative();
			return;
		}
		FinalizeNative();
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}

	public unsafe void reset(NativeObserverTarget* ptr)
	{
		NativeMethods.ResetModelObserverStorage(pPtr, ptr);
		GC.KeepAlive(this);
	}
}

namespace ManagedUI.Interop
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public partial class NativeModelViewModel : INotifyPropertyChanged, INotifyDataErrorInfo, IDisposable
	{
		/// <summary>
		/// Backing delegate for PropertyChanged, combined and removed under the instance lock in
		/// the event accessors.
		/// </summary>
		private PropertyChangedEventHandler m_PropertyChanged;

		private EventHandler<DataErrorsChangedEventArgs> m_ErrorsChanged;

		protected readonly NativeHoleFeatureHandle m_spNativeModel;

		private readonly NativeModelObserverPointer m_spModelObserverImpl;

		private bool m_IsDisposed;

		/// <summary>
		/// One multicast delegate built by RegisterCommandDestroyer; it stays null until the first
		/// command registers.
		/// </summary>
		private Action<ICommand> m_CommandDestroyer;

		/// <summary>
		/// Holds destroyers of different delegate types, which is why they are stored as Delegate
		/// and called through DynamicInvoke.
		/// </summary>
		private readonly List<Delegate> m_PropertyDestroyers;

		protected unsafe NativeModelViewModel(IToolpathHoleFeatureReference* model)
		{
			m_PropertyDestroyers = new List<Delegate>();
			m_spNativeModel = new NativeHoleFeatureHandle(model);
			// RaisePropertyChanged is passed as the callback, so each change notification from the
			// native model raises PropertyChanged on this instance.
			m_spModelObserverImpl = new NativeModelObserverPointer((NativeObserverTarget*)NativeModule.ObserveModel((IObservableModelProxy*)model, RaisePropertyChanged));
		}

		/// <summary>
		/// Never reports errors, and GetErrors returns an empty sequence for any name, null
		/// included; ErrorsChanged fires only through RaiseErrorsChanged.
		/// </summary>
		public virtual bool HasErrors => false;

		public virtual System.Collections.IEnumerable GetErrors(string propertyName) => Array.Empty<object>();

		/// <summary>
		/// Passing null to every registered destroyer routes each property through its own setter,
		/// and that setter disposes the current value. The command destroyers are one combined
		/// delegate, so a single call clears them all. A second Dispose finds it all released and
		/// does nothing here.
		/// </summary>
		private unsafe void ReleaseManagedResources()
		{
			object[] parameters;
			if (m_IsDisposed)
			{
				return;
			}
			if (m_CommandDestroyer != null)
			{
				m_CommandDestroyer(null);
				m_CommandDestroyer = null;
			}
			foreach (Delegate propertyDestroyer in m_PropertyDestroyers)
			{
				// A fresh one-element array holding null for each call; for example, a destroyer
				// registered as Action<EditableDoubleViewModel> runs as setter(null).
				parameters = new object[1] { null };
				propertyDestroyer.DynamicInvoke(parameters);
			}
			// The native model is reset only after every property has been released, so setters
			// that run during release can still read RawNativeModel, and after the observer has
			// let go of it, so no change reaches this view model from a released model.
			m_spModelObserverImpl.reset(null);
			m_spNativeModel.reset();
			// Set only at the end, so if a destroyer throws, the flag stays false.
			if (!m_IsDisposed)
			{
				m_IsDisposed = true;
			}
		}

		public virtual event PropertyChangedEventHandler PropertyChanged
		{
			// Synchronized locks on this instance, so concurrent add and remove calls cannot lose
			// a handler.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_PropertyChanged = (PropertyChangedEventHandler)Delegate.Combine(m_PropertyChanged, value);
				GC.KeepAlive(this);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_PropertyChanged = (PropertyChangedEventHandler)Delegate.Remove(m_PropertyChanged, value);
				GC.KeepAlive(this);
			}
		}

		protected virtual void raise_PropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			// Copied to a local first, so a remove on another thread between the null check and
			// the call cannot leave a null handler to invoke.
			PropertyChangedEventHandler handler = m_PropertyChanged;
			if (handler != null)
			{
				handler(sender, args);
			}
		}

		public virtual void RaisePropertyChanged(string propertyName)
		{
			raise_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		public virtual event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_ErrorsChanged = (EventHandler<DataErrorsChangedEventArgs>)Delegate.Combine(m_ErrorsChanged, value);
				GC.KeepAlive(this);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_ErrorsChanged = (EventHandler<DataErrorsChangedEventArgs>)Delegate.Remove(m_ErrorsChanged, value);
				GC.KeepAlive(this);
			}
		}

		protected virtual void raise_ErrorsChanged(object sender, DataErrorsChangedEventArgs args)
		{
			EventHandler<DataErrorsChangedEventArgs> handler = m_ErrorsChanged;
			if (handler != null)
			{
				handler(sender, args);
			}
		}

		/// <summary>
		/// Read through m_spNativeModel on each access rather than cached, so it reflects the
		/// handle's current content, including after reset.
		/// </summary>
		public unsafe IToolpathHoleFeatureReference* RawNativeModel
		{
			get
			{
				IToolpathHoleFeatureReference* result = m_spNativeModel.GetFeatureReference();
				GC.KeepAlive(this);
				return result;
			}
		}

		protected void RegisterDoubleDestroyer(Action<EditableDoubleViewModel> setter)
		{
			// The list keeps registration order, and ReleaseManagedResources calls the destroyers
			// in that order.
			m_PropertyDestroyers.Add(setter);
			GC.KeepAlive(this);
		}

		protected void RegisterValueDestroyer(Action<ChangedPropertyList> setter)
		{
			m_PropertyDestroyers.Add(setter);
			GC.KeepAlive(this);
		}

		protected void RegisterCommandDestroyer(Action<ICommand> setter)
		{
			// Combining with a null first operand yields setter alone; each later registration
			// appends, and one call runs them all in registration order.
			m_CommandDestroyer = (Action<ICommand>)Delegate.Combine(m_CommandDestroyer, setter);
			GC.KeepAlive(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Only the explicit Dispose path does anything; with disposing false this method does
			// nothing.
			if (disposing)
			{
				try
				{
					ReleaseManagedResources();
				}
				finally
				{
					// The nested finally blocks dispose the observer holder and then the model
					// holder, even if releasing the properties throws.
					try
					{
						m_spModelObserverImpl.Dispose();
					}
					finally
					{
						m_spNativeModel.Dispose();
					}
				}
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}

		public void RaiseErrorsChanged(string propertyName)
		{
			raise_ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
		}

		protected unsafe void InvokeCollectionSetter(Action<ChangedPropertyList> setter, NativeCollectionSource* collection)
		{
			// Wraps the native collection in a new ChangedPropertyList and passes it to the
			// setter.
			setter(new ChangedPropertyList((NativeModelBase*)collection));
			GC.KeepAlive(this);
		}
	}
}
