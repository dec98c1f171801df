/*
 * Exposes the host's collision-check manager to the UI as bindable commands, a feature collection
 * and editable settings. The constructor first builds nine RelayCommands that forward to Host,
 * using the native Model read when each command runs. It then wraps model->Features in a
 * ToolpathCollisionFeatureCollection, and wraps ten setting fields by address in
 * EditableDoubleViewModel or EditableBoolViewModel. Each property has a private setter that, given
 * a non-null value, registers a destroyer with the base class; calling that destroyer with null
 * clears the property and disposes what it held. Dispose sets the local flag and then calls
 * base.Dispose(true).
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace PriveRia.Interop
{
	public class CheckToolpathCollisionManagerViewModel : ViewModelBase
	{
		/// <summary>
		/// Only Dispose reads and sets this flag.
		/// </summary>
		private bool m_IsDisposed;

		private ICommand m_FeaturesListGotFocusCommand;

		private ICommand m_FeaturesListLostFocusCommand;

		private ICommand m_DeleteCommand;

		private ICommand m_OptimizeProjectionCommand;

		private ICommand m_ResetProjectionCommand;

		private ICommand m_SelectReachableColorCommand;

		private ICommand m_SelectUnreachableShoulderColorCommand;

		private ICommand m_SelectUnreachableShankColorCommand;

		private ICommand m_SelectUnreachableHolderColorCommand;

		/// <summary>
		/// Holds the feature view models; the setter disposes a replaced collection, and the
		/// collection's own Dispose then disposes each view model it contains.
		/// </summary>
		private global::ManagedUI.Interop.ToolpathCollisionFeatureCollection m_Features;

		private global::ManagedUI.Interop.EditableDoubleViewModel m_HolderClearance;

		private global::ManagedUI.Interop.EditableDoubleViewModel m_ToolProjection;

		private global::ManagedUI.Interop.EditableBoolViewModel m_DisplayTool;

		private global::ManagedUI.Interop.EditableBoolViewModel m_DisplayHolder;

		private global::ManagedUI.Interop.EditableDoubleViewModel m_ToolOpacity;

		private global::ManagedUI.Interop.EditableBoolViewModel m_ShowReachable;

		private global::ManagedUI.Interop.EditableBoolViewModel m_ShowUnreachableShoulder;

		private global::ManagedUI.Interop.EditableBoolViewModel m_ShowUnreachableShank;

		private global::ManagedUI.Interop.EditableBoolViewModel m_ShowUnreachableHolder;

		private global::ManagedUI.Interop.EditableDoubleViewModel m_PreviewOpacity;

		/// <summary>
		/// The panel over the host's collision-check model: its settings edited in place, its
		/// features, and the commands the host runs on them.
		/// </summary>
		public unsafe CheckToolpathCollisionManagerViewModel(ICheckToolpathCollisionManager* model)
			: base((IObservableModelProxy*)model)
		{
			// The lambda reads Model when the command runs, not the constructor's model argument,
			// so every run goes through RawNativeModel. It passes the address of the Proxy inside
			// the features list together with true; the lost-focus command passes false.
			FeaturesListGotFocusCommand = new RelayCommand(() => Host.NotifyFocus(&Model->Features->Proxy, true));
			FeaturesListLostFocusCommand = new RelayCommand(() => Host.NotifyFocus(&Model->Features->Proxy, false));
			// Delete passes the native features list itself, while the two projection commands
			// pass the whole model.
			DeleteCommand = new RelayCommand(() => Host.DeleteSelected(Model->Features));
			OptimizeProjectionCommand = new RelayCommand(() => Host.OptimizeProjection(Model));
			ResetProjectionCommand = new RelayCommand(() => Host.ResetProjection(Model));
			// The four colour commands all call SelectColor with the model and differ only in
			// which colour field's address they pass.
			SelectReachableColorCommand = new RelayCommand(() => Host.SelectColor(Model, &Model->ReachableColor));
			SelectUnreachableShoulderColorCommand = new RelayCommand(() => Host.SelectColor(Model, &Model->UnreachableShoulderColor));
			SelectUnreachableShankColorCommand = new RelayCommand(() => Host.SelectColor(Model, &Model->UnreachableShankColor));
			SelectUnreachableHolderColorCommand = new RelayCommand(() => Host.SelectColor(Model, &Model->UnreachableHolderColor));
			// Assigned through the private setter, so the collection's destroyer is registered at
			// the same time. The native features pointer is cast to std.NativeBlock*, the type the
			// collection constructor takes; that constructor creates the view models and attaches
			// an observer.
			Features = new global::ManagedUI.Interop.ToolpathCollisionFeatureCollection((std.NativeBlock*)model->Features);
			// Each wrapper receives the address of its own field inside the native model, not a
			// copy of the field's value.
			HolderClearance = new global::ManagedUI.Interop.EditableDoubleViewModel(&model->HolderClearance);
			ToolProjection = new global::ManagedUI.Interop.EditableDoubleViewModel(&model->ToolProjection);
			DisplayTool = new global::ManagedUI.Interop.EditableBoolViewModel(&model->DisplayTool);
			DisplayHolder = new global::ManagedUI.Interop.EditableBoolViewModel(&model->DisplayHolder);
			ToolOpacity = new global::ManagedUI.Interop.EditableDoubleViewModel(&model->ToolOpacity);
			ShowReachable = new global::ManagedUI.Interop.EditableBoolViewModel(&model->ShowReachable);
			ShowUnreachableShoulder = new global::ManagedUI.Interop.EditableBoolViewModel(&model->ShowUnreachableShoulder);
			ShowUnreachableShank = new global::ManagedUI.Interop.EditableBoolViewModel(&model->ShowUnreachableShank);
			ShowUnreachableHolder = new global::ManagedUI.Interop.EditableBoolViewModel(&model->ShowUnreachableHolder);
			PreviewOpacity = new global::ManagedUI.Interop.EditableDoubleViewModel(&model->PreviewOpacity);
		}

		/// <summary>
		/// Reinterprets the base class's RawNativeModel as the manager interface on every access.
		/// </summary>
		private unsafe ICheckToolpathCollisionManager* Model => (ICheckToolpathCollisionManager*)RawNativeModel;

		/// <summary>
		/// DisplayName gives the name a property grid shows, without the Command suffix.
		/// </summary>
		[DisplayName("FeaturesListGotFocus")]
		public ICommand FeaturesListGotFocusCommand
		{
			get
			{
				ICommand result = m_FeaturesListGotFocusCommand;
				GC.KeepAlive(this);
				return result;
			}
			// Each non-null assignment registers one more destroyer; assigning null registers
			// none, so the destroyer's own null assignment adds nothing to the chain.
			private set
			{
				if (value != null)
				{
					// The destroyer calls back into this same setter, so clearing the command goes
					// through the same replace, notify and dispose steps as any other assignment.
					RegisterCommandDestroyer(delegate(ICommand e)
					{
						FeaturesListGotFocusCommand = e;
					});
				}
				ICommand old = m_FeaturesListGotFocusCommand;
				// Reference comparison: assigning the command already held raises no
				// PropertyChanged and disposes nothing.
				if (old != value)
				{
					// The old value is disposed only after the field is replaced and the change is
					// raised. Bindings then never see a disposed command as the current value.
					m_FeaturesListGotFocusCommand = value;
					RaisePropertyChanged("FeaturesListGotFocusCommand");
					// Only a command that implements IDisposable is disposed; any other old
					// command is simply dropped.
					if (old is IDisposable disposable)
					{
						disposable.Dispose();
					}
				}
				GC.KeepAlive(this);
			}
		}

		[DisplayName("FeaturesListLostFocus")]
		public ICommand FeaturesListLostFocusCommand
		{
			get
			{
				ICommand result = m_FeaturesListLostFocusCommand;
				GC.KeepAlive(this);
				return result;
			}
			private set
			{
				// Same steps as FeaturesListGotFocusCommand: register on non-null, then replace
				// the field, notify, and dispose the old command.
				if (value != null)
				{
					RegisterCommandDestroyer(delegate(ICommand e)
					{
						FeaturesListLostFocusCommand = e;
					});
				}
				ICommand old = m_FeaturesListLostFocusCommand;
				if (old != value)
				{
					m_FeaturesListLostFocusCommand = value;
					RaisePropertyChanged("FeaturesListLostFocusCommand");
					if (old is IDisposable disposable)
					{
						disposable.Dispose();
					}
				}
				GC.KeepAlive(this);
			}
		}

		[DisplayName("Delete")]
		public ICommand DeleteCommand
		{
			get
			{
				ICommand result = m_DeleteCommand;
				GC.KeepAlive(this);
				return result;
			}
			private set
			{
				if (value != null)
				{
					// Like the other command destroyers, this one joins the single combined
					// command delegate, so one call with null clears every command at once.
					RegisterCommandDestroyer(delegate(ICommand e)
					{
						DeleteCommand = e;
					});
				}
				ICommand old = m_DeleteCommand;
				if (old != value)
				{
					m_DeleteCommand = value;
					RaisePropertyChanged("DeleteCommand");
					if (old is IDisposable disposable)
					{
						disposable.Dispose();
					}
				}
				GC.KeepAlive(this);
			}
		}

		[DisplayName("OptimizeProjection")]
		public ICommand OptimizeProjectionCommand
		{
			get
			{
				ICommand result = m_OptimizeProjectionCommand;
				GC.KeepAlive(this);
				return result;
			}
			private set
			{
				if (value != null)
				{
					RegisterCommandDestroyer(delegate(ICommand e)
					{
						OptimizeProjectionCommand = e;
					});
				}
				ICommand old = m_OptimizeProjectionCommand;
				if (old != value)
				{
					m_OptimizeProjectionCommand = value;
					// The name passed here must match the property name exactly, or bindings to
					// OptimizeProjectionCommand will not see the change.
					RaisePropertyChanged("OptimizeProjectionCommand");
					if (old is IDisposable disposable)
					{
						disposable.Dispose();
					}
				}
				GC.KeepAlive(this);
			}
		}

		[DisplayName("ResetProjection")]
		public ICommand ResetProjectionCommand
		{
			get
			{
				ICommand result = m_ResetProjectionCommand;
				GC.KeepAlive(this);
				return result;
			}
			private set
			{
				if (value != null)
				{
					RegisterCommandDestroyer(delegate(ICommand e)
					{
						ResetProjectionCommand = e;
					});
				}
				ICommand old = m_ResetProjectionCommand;
				if (old != value)
				{
					m_ResetProjectionCommand = value;
					RaisePropertyChanged("ResetProjectionCommand");
					if (old is IDisposable disposable)
					{
						disposable.Dispose();
					}
				}
				GC.KeepAlive(this);
			}
		}

		[DisplayName("SelectReachableColor")]
		public ICommand SelectReachableColorCommand
		{
			get
			{
				ICommand result = m_SelectReachableColorCommand;
				GC.KeepAlive(this);
				return result;
			}
			private set
			{
				if (value != null)
				{
					// Each of the four colour commands registers its own destroyer, so clearing
					// them takes four separate setter runs inside that one combined call.
					RegisterCommandDestroyer(delegate(ICommand e)
					{
						SelectReachableColorCommand = e;
					});
				}
				ICommand old = m_SelectReachableColorCommand;
				if (old != value)
				{
					m_SelectReachableColorCommand = value;
					RaisePropertyChanged("SelectReachableColorCommand");
					if (old is IDisposable disposable)
					{
						disposable.Dispose();
					}
				}
				GC.KeepAlive(this);
			}
		}

		[DisplayName("SelectUnreachableShoulderColor")]
		public ICommand SelectUnreachableShoulderColorCommand
		{
			get
			{
				ICommand result = m_SelectUnreachableShoulderColorCommand;
				GC.KeepAlive(this);
				return result;
			}
			private set
			{
				if (value != null)
				{
					RegisterCommandDestroyer(delegate(ICommand e)
					{
						SelectUnreachableShoulderColorCommand = e;
					});
				}
				ICommand old = m_SelectUnreachableShoulderColorCommand;
				if (old != value)
				{
					m_SelectUnreachableShoulderColorCommand = value;
					// On release, this notification reports a null command, so a bound control is
					// told the command is gone before the old one is disposed.
					RaisePropertyChanged("SelectUnreachableShoulderColorCommand");
					if (old is IDisposable disposable)
					{
						disposable.Dispose();
					}
				}
				GC.KeepAlive(this);
			}
		}

		[DisplayName("SelectUnreachableShankColor")]
		public ICommand SelectUnreachableShankColorCommand
		{
			get
			{
				ICommand result = m_SelectUnreachableShankColorCommand;
				GC.KeepAlive(this);
				return result;
			}
			private set
			{
				if (value != null)
				{
					RegisterCommandDestroyer(delegate(ICommand e)
					{
						SelectUnreachableShankColorCommand = e;
					});
				}
				ICommand old = m_SelectUnreachableShankColorCommand;
				if (old != value)
				{
					m_SelectUnreachableShankColorCommand = value;
					RaisePropertyChanged("SelectUnreachableShankColorCommand");
					if (old is IDisposable disposable)
					{
						disposable.Dispose();
					}
				}
				GC.KeepAlive(this);
			}
		}

		[DisplayName("SelectUnreachableHolderColor")]
		public ICommand SelectUnreachableHolderColorCommand
		{
			get
			{
				ICommand result = m_SelectUnreachableHolderColorCommand;
				GC.KeepAlive(this);
				return result;
			}
			private set
			{
				if (value != null)
				{
					RegisterCommandDestroyer(delegate(ICommand e)
					{
						SelectUnreachableHolderColorCommand = e;
					});
				}
				ICommand old = m_SelectUnreachableHolderColorCommand;
				if (old != value)
				{
					m_SelectUnreachableHolderColorCommand = value;
					RaisePropertyChanged("SelectUnreachableHolderColorCommand");
					if (old is IDisposable disposable)
					{
						disposable.Dispose();
					}
				}
				GC.KeepAlive(this);
			}
		}

		public global::ManagedUI.Interop.ToolpathCollisionFeatureCollection Features
		{
			get
			{
				global::ManagedUI.Interop.ToolpathCollisionFeatureCollection result = m_Features;
				GC.KeepAlive(this);
				return result;
			}
			private set
			{
				// Registration happens before the comparison, so it also happens when the same
				// collection is assigned again.
				if (value != null)
				{
					// The collection's destroyer is registered through RegisterFeaturesDestroyer rather than
					// RegisterCommandDestroyer. It is cleared on its own path, separate from the
					// command chain.
					RegisterFeaturesDestroyer(delegate(global::ManagedUI.Interop.ToolpathCollisionFeatureCollection e)
					{
						// Assigning e, which is null on release, makes the old?.Dispose below
						// dispose the current collection.
						Features = e;
					});
				}
				global::ManagedUI.Interop.ToolpathCollisionFeatureCollection old = m_Features;
				if (old != value)
				{
					m_Features = value;
					RaisePropertyChanged("Features");
					// On the first assignment old is null, so nothing is disposed; on release, the
					// cleared collection is disposed only after bindings have been told Features
					// is now null.
					old?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		public global::ManagedUI.Interop.EditableDoubleViewModel HolderClearance
		{
			get
			{
				global::ManagedUI.Interop.EditableDoubleViewModel result = m_HolderClearance;
				GC.KeepAlive(this);
				return result;
			}
			private set
			{
				if (value != null)
				{
					// Double settings register through RegisterEditableDoubleDestroyer, and the
					// boolean settings below through RegisterEditableBoolDestroyer.
					base.RegisterEditableDoubleDestroyer(delegate(global::ManagedUI.Interop.EditableDoubleViewModel e)
					{
						// Trace on release: e is null, old is the current wrapper, the two differ,
						// the field becomes null, PropertyChanged("HolderClearance") is raised,
						// and then the wrapper is disposed.
						HolderClearance = e;
					});
				}
				global::ManagedUI.Interop.EditableDoubleViewModel old = m_HolderClearance;
				if (old != value)
				{
					m_HolderClearance = value;
					RaisePropertyChanged("HolderClearance");
					// The null-conditional covers the first assignment from the constructor, when
					// no earlier wrapper exists.
					old?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		public global::ManagedUI.Interop.EditableDoubleViewModel ToolProjection
		{
			get
			{
				global::ManagedUI.Interop.EditableDoubleViewModel result = m_ToolProjection;
				GC.KeepAlive(this);
				return result;
			}
			private set
			{
				if (value != null)
				{
					base.RegisterEditableDoubleDestroyer(delegate(global::ManagedUI.Interop.EditableDoubleViewModel e)
					{
						// Same pattern as HolderClearance; each double setting registers its own
						// destroyer on every non-null assignment.
						ToolProjection = e;
					});
				}
				global::ManagedUI.Interop.EditableDoubleViewModel old = m_ToolProjection;
				if (old != value)
				{
					m_ToolProjection = value;
					RaisePropertyChanged("ToolProjection");
					old?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		public global::ManagedUI.Interop.EditableBoolViewModel DisplayTool
		{
			get
			{
				global::ManagedUI.Interop.EditableBoolViewModel result = m_DisplayTool;
				GC.KeepAlive(this);
				return result;
			}
			private set
			{
				if (value != null)
				{
					RegisterEditableBoolDestroyer(delegate(global::ManagedUI.Interop.EditableBoolViewModel e)
					{
						// Boolean wrappers follow the same replace, notify and dispose order as
						// the double wrappers.
						DisplayTool = e;
					});
				}
				global::ManagedUI.Interop.EditableBoolViewModel old = m_DisplayTool;
				if (old != value)
				{
					m_DisplayTool = value;
					RaisePropertyChanged("DisplayTool");
					old?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		public global::ManagedUI.Interop.EditableBoolViewModel DisplayHolder
		{
			get
			{
				global::ManagedUI.Interop.EditableBoolViewModel result = m_DisplayHolder;
				GC.KeepAlive(this);
				return result;
			}
			private set
			{
				if (value != null)
				{
					RegisterEditableBoolDestroyer(delegate(global::ManagedUI.Interop.EditableBoolViewModel e)
					{
						DisplayHolder = e;
					});
				}
				global::ManagedUI.Interop.EditableBoolViewModel old = m_DisplayHolder;
				if (old != value)
				{
					m_DisplayHolder = value;
					RaisePropertyChanged("DisplayHolder");
					old?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		public global::ManagedUI.Interop.EditableDoubleViewModel ToolOpacity
		{
			get
			{
				global::ManagedUI.Interop.EditableDoubleViewModel result = m_ToolOpacity;
				GC.KeepAlive(this);
				return result;
			}
			private set
			{
				if (value != null)
				{
					base.RegisterEditableDoubleDestroyer(delegate(global::ManagedUI.Interop.EditableDoubleViewModel e)
					{
						ToolOpacity = e;
					});
				}
				global::ManagedUI.Interop.EditableDoubleViewModel old = m_ToolOpacity;
				if (old != value)
				{
					// ToolOpacity and PreviewOpacity are separate native fields, each with its own
					// wrapper, so clearing one leaves the other in place.
					m_ToolOpacity = value;
					RaisePropertyChanged("ToolOpacity");
					old?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		public global::ManagedUI.Interop.EditableBoolViewModel ShowReachable
		{
			get
			{
				global::ManagedUI.Interop.EditableBoolViewModel result = m_ShowReachable;
				GC.KeepAlive(this);
				return result;
			}
			private set
			{
				if (value != null)
				{
					RegisterEditableBoolDestroyer(delegate(global::ManagedUI.Interop.EditableBoolViewModel e)
					{
						// The four Show settings pair with the four colour commands by name, but
						// each is registered and released on its own.
						ShowReachable = e;
					});
				}
				global::ManagedUI.Interop.EditableBoolViewModel old = m_ShowReachable;
				if (old != value)
				{
					m_ShowReachable = value;
					RaisePropertyChanged("ShowReachable");
					old?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		public global::ManagedUI.Interop.EditableBoolViewModel ShowUnreachableShoulder
		{
			get
			{
				global::ManagedUI.Interop.EditableBoolViewModel result = m_ShowUnreachableShoulder;
				GC.KeepAlive(this);
				return result;
			}
			private set
			{
				if (value != null)
				{
					RegisterEditableBoolDestroyer(delegate(global::ManagedUI.Interop.EditableBoolViewModel e)
					{
						ShowUnreachableShoulder = e;
					});
				}
				global::ManagedUI.Interop.EditableBoolViewModel old = m_ShowUnreachableShoulder;
				if (old != value)
				{
					m_ShowUnreachableShoulder = value;
					RaisePropertyChanged("ShowUnreachableShoulder");
					old?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		public global::ManagedUI.Interop.EditableBoolViewModel ShowUnreachableShank
		{
			get
			{
				global::ManagedUI.Interop.EditableBoolViewModel result = m_ShowUnreachableShank;
				GC.KeepAlive(this);
				return result;
			}
			private set
			{
				if (value != null)
				{
					RegisterEditableBoolDestroyer(delegate(global::ManagedUI.Interop.EditableBoolViewModel e)
					{
						ShowUnreachableShank = e;
					});
				}
				global::ManagedUI.Interop.EditableBoolViewModel old = m_ShowUnreachableShank;
				if (old != value)
				{
					m_ShowUnreachableShank = value;
					RaisePropertyChanged("ShowUnreachableShank");
					old?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		public global::ManagedUI.Interop.EditableBoolViewModel ShowUnreachableHolder
		{
			get
			{
				global::ManagedUI.Interop.EditableBoolViewModel result = m_ShowUnreachableHolder;
				GC.KeepAlive(this);
				return result;
			}
			private set
			{
				if (value != null)
				{
					RegisterEditableBoolDestroyer(delegate(global::ManagedUI.Interop.EditableBoolViewModel e)
					{
						ShowUnreachableHolder = e;
					});
				}
				global::ManagedUI.Interop.EditableBoolViewModel old = m_ShowUnreachableHolder;
				if (old != value)
				{
					m_ShowUnreachableHolder = value;
					RaisePropertyChanged("ShowUnreachableHolder");
					old?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		public global::ManagedUI.Interop.EditableDoubleViewModel PreviewOpacity
		{
			get
			{
				global::ManagedUI.Interop.EditableDoubleViewModel result = m_PreviewOpacity;
				GC.KeepAlive(this);
				return result;
			}
			private set
			{
				if (value != null)
				{
					base.RegisterEditableDoubleDestroyer(delegate(global::ManagedUI.Interop.EditableDoubleViewModel e)
					{
						// The last setting the constructor assigns, so its destroyer is the last
						// one registered.
						PreviewOpacity = e;
					});
				}
				global::ManagedUI.Interop.EditableDoubleViewModel old = m_PreviewOpacity;
				if (old != value)
				{
					m_PreviewOpacity = value;
					RaisePropertyChanged("PreviewOpacity");
					old?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					// The flag is set before base.Dispose(true) runs, and the finally guarantees
					// the base call on this path in every case.
					if (!m_IsDisposed)
					{
						m_IsDisposed = true;
					}
				}
				finally
				{
					base.Dispose(true);
				}
				return;
			}
			try
			{
			}
			finally
			{
				// With disposing false, nothing is done in this class, and the call goes straight
				// to base.Dispose(false).
				base.Dispose(false);
			}
		}
	}
}
