using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace PriveRia.Interop
{
	/// <summary>
	/// View model for the toolpath-collision check panel. Each command and setting is held in a
	/// field whose private setter disposes the value it replaces, so one instance owns every child
	/// it exposes.
	/// </summary>
	public class CheckToolpathCollisionManagerViewModel : ViewModelBase
	{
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
			FeaturesListGotFocusCommand = new RelayCommand(() => Host.NotifyFocus(&Model->Features->Proxy, true));
			FeaturesListLostFocusCommand = new RelayCommand(() => Host.NotifyFocus(&Model->Features->Proxy, false));
			DeleteCommand = new RelayCommand(() => Host.DeleteSelected(Model->Features));
			OptimizeProjectionCommand = new RelayCommand(() => Host.OptimizeProjection(Model));
			ResetProjectionCommand = new RelayCommand(() => Host.ResetProjection(Model));
			SelectReachableColorCommand = new RelayCommand(() => Host.SelectColor(Model, &Model->ReachableColor));
			SelectUnreachableShoulderColorCommand = new RelayCommand(() => Host.SelectColor(Model, &Model->UnreachableShoulderColor));
			SelectUnreachableShankColorCommand = new RelayCommand(() => Host.SelectColor(Model, &Model->UnreachableShankColor));
			SelectUnreachableHolderColorCommand = new RelayCommand(() => Host.SelectColor(Model, &Model->UnreachableHolderColor));
			Features = new global::ManagedUI.Interop.ToolpathCollisionFeatureCollection((std.NativeBlock*)model->Features);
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

		private unsafe ICheckToolpathCollisionManager* Model => (ICheckToolpathCollisionManager*)RawNativeModel;

		[DisplayName("FeaturesListGotFocus")]
		public ICommand FeaturesListGotFocusCommand
		{
			get
			{
				// The value is read into a local before GC.KeepAlive so this object stays
				// reachable until the read is done; the same pattern recurs in every accessor
				// here.
				ICommand result = m_FeaturesListGotFocusCommand;
				GC.KeepAlive(this);
				return result;
			}
			private set
			{
				// Only a non-null value registers a destroyer. The destroyer later calls this
				// setter with null during release, and that call skips registration, so teardown
				// adds no new entries.
				if (value != null)
				{
					RegisterCommandDestroyer(delegate(ICommand e)
					{
						FeaturesListGotFocusCommand = e;
					});
				}
				// Assigning the same instance is a no-op. Without this check, re-assigning the
				// current command would dispose the object still being held.
				ICommand featuresListGotFocusCommand = m_FeaturesListGotFocusCommand;
				if (featuresListGotFocusCommand != value)
				{
					// The old value is kept so it can be disposed only after the field is replaced
					// and the change is raised. Bindings then never see a disposed command as the
					// current value.
					ICommand obj = featuresListGotFocusCommand;
					m_FeaturesListGotFocusCommand = value;
					RaisePropertyChanged("FeaturesListGotFocusCommand");
					// Commands need not be disposable, so only those that implement IDisposable
					// are released.
					if (obj is IDisposable disposable)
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
				if (value != null)
				{
					RegisterCommandDestroyer(delegate(ICommand e)
					{
						FeaturesListLostFocusCommand = e;
					});
				}
				ICommand featuresListLostFocusCommand = m_FeaturesListLostFocusCommand;
				if (featuresListLostFocusCommand != value)
				{
					ICommand obj = featuresListLostFocusCommand;
					m_FeaturesListLostFocusCommand = value;
					RaisePropertyChanged("FeaturesListLostFocusCommand");
					if (obj is IDisposable disposable)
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
					RegisterCommandDestroyer(delegate(ICommand e)
					{
						DeleteCommand = e;
					});
				}
				ICommand deleteCommand = m_DeleteCommand;
				if (deleteCommand != value)
				{
					ICommand obj = deleteCommand;
					m_DeleteCommand = value;
					RaisePropertyChanged("DeleteCommand");
					if (obj is IDisposable disposable)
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
				ICommand optimizeProjectionCommand = m_OptimizeProjectionCommand;
				if (optimizeProjectionCommand != value)
				{
					ICommand obj = optimizeProjectionCommand;
					m_OptimizeProjectionCommand = value;
					RaisePropertyChanged("OptimizeProjectionCommand");
					if (obj is IDisposable disposable)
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
				ICommand resetProjectionCommand = m_ResetProjectionCommand;
				if (resetProjectionCommand != value)
				{
					ICommand obj = resetProjectionCommand;
					m_ResetProjectionCommand = value;
					RaisePropertyChanged("ResetProjectionCommand");
					if (obj is IDisposable disposable)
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
					RegisterCommandDestroyer(delegate(ICommand e)
					{
						SelectReachableColorCommand = e;
					});
				}
				ICommand selectReachableColorCommand = m_SelectReachableColorCommand;
				if (selectReachableColorCommand != value)
				{
					ICommand obj = selectReachableColorCommand;
					m_SelectReachableColorCommand = value;
					RaisePropertyChanged("SelectReachableColorCommand");
					if (obj is IDisposable disposable)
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
				ICommand selectUnreachableShoulderColorCommand = m_SelectUnreachableShoulderColorCommand;
				if (selectUnreachableShoulderColorCommand != value)
				{
					ICommand obj = selectUnreachableShoulderColorCommand;
					m_SelectUnreachableShoulderColorCommand = value;
					RaisePropertyChanged("SelectUnreachableShoulderColorCommand");
					if (obj is IDisposable disposable)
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
				ICommand selectUnreachableShankColorCommand = m_SelectUnreachableShankColorCommand;
				if (selectUnreachableShankColorCommand != value)
				{
					ICommand obj = selectUnreachableShankColorCommand;
					m_SelectUnreachableShankColorCommand = value;
					RaisePropertyChanged("SelectUnreachableShankColorCommand");
					if (obj is IDisposable disposable)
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
				ICommand selectUnreachableHolderColorCommand = m_SelectUnreachableHolderColorCommand;
				if (selectUnreachableHolderColorCommand != value)
				{
					ICommand obj = selectUnreachableHolderColorCommand;
					m_SelectUnreachableHolderColorCommand = value;
					RaisePropertyChanged("SelectUnreachableHolderColorCommand");
					if (obj is IDisposable disposable)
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
				if (value != null)
				{
					// The collection's destroyer is registered through RegisterFeaturesDestroyer rather than
					// RegisterCommandDestroyer. It is cleared on its own path, separate from the
					// command chain.
					RegisterFeaturesDestroyer(delegate(global::ManagedUI.Interop.ToolpathCollisionFeatureCollection e)
					{
						Features = e;
					});
				}
				global::ManagedUI.Interop.ToolpathCollisionFeatureCollection features = m_Features;
				if (features != value)
				{
					global::ManagedUI.Interop.ToolpathCollisionFeatureCollection obj = features;
					m_Features = value;
					RaisePropertyChanged("Features");
					// The replaced collection is disposed. That releases its native observer and
					// every feature view model in it, so a caller must not keep using the old
					// collection after a new one is set.
					obj?.Dispose();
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
						HolderClearance = e;
					});
				}
				global::ManagedUI.Interop.EditableDoubleViewModel holderClearance = m_HolderClearance;
				if (holderClearance != value)
				{
					global::ManagedUI.Interop.EditableDoubleViewModel obj = holderClearance;
					m_HolderClearance = value;
					RaisePropertyChanged("HolderClearance");
					// Each replaced editable setting is disposed here, so this view model is the
					// only owner of the instances it exposes.
					obj?.Dispose();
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
						ToolProjection = e;
					});
				}
				global::ManagedUI.Interop.EditableDoubleViewModel toolProjection = m_ToolProjection;
				if (toolProjection != value)
				{
					global::ManagedUI.Interop.EditableDoubleViewModel obj = toolProjection;
					m_ToolProjection = value;
					RaisePropertyChanged("ToolProjection");
					obj?.Dispose();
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
						DisplayTool = e;
					});
				}
				global::ManagedUI.Interop.EditableBoolViewModel displayTool = m_DisplayTool;
				if (displayTool != value)
				{
					global::ManagedUI.Interop.EditableBoolViewModel obj = displayTool;
					m_DisplayTool = value;
					RaisePropertyChanged("DisplayTool");
					obj?.Dispose();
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
				global::ManagedUI.Interop.EditableBoolViewModel displayHolder = m_DisplayHolder;
				if (displayHolder != value)
				{
					global::ManagedUI.Interop.EditableBoolViewModel obj = displayHolder;
					m_DisplayHolder = value;
					RaisePropertyChanged("DisplayHolder");
					obj?.Dispose();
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
				global::ManagedUI.Interop.EditableDoubleViewModel toolOpacity = m_ToolOpacity;
				if (toolOpacity != value)
				{
					global::ManagedUI.Interop.EditableDoubleViewModel obj = toolOpacity;
					m_ToolOpacity = value;
					RaisePropertyChanged("ToolOpacity");
					obj?.Dispose();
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
						ShowReachable = e;
					});
				}
				global::ManagedUI.Interop.EditableBoolViewModel showReachable = m_ShowReachable;
				if (showReachable != value)
				{
					global::ManagedUI.Interop.EditableBoolViewModel obj = showReachable;
					m_ShowReachable = value;
					RaisePropertyChanged("ShowReachable");
					obj?.Dispose();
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
				global::ManagedUI.Interop.EditableBoolViewModel showUnreachableShoulder = m_ShowUnreachableShoulder;
				if (showUnreachableShoulder != value)
				{
					global::ManagedUI.Interop.EditableBoolViewModel obj = showUnreachableShoulder;
					m_ShowUnreachableShoulder = value;
					RaisePropertyChanged("ShowUnreachableShoulder");
					obj?.Dispose();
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
				global::ManagedUI.Interop.EditableBoolViewModel showUnreachableShank = m_ShowUnreachableShank;
				if (showUnreachableShank != value)
				{
					global::ManagedUI.Interop.EditableBoolViewModel obj = showUnreachableShank;
					m_ShowUnreachableShank = value;
					RaisePropertyChanged("ShowUnreachableShank");
					obj?.Dispose();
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
				global::ManagedUI.Interop.EditableBoolViewModel showUnreachableHolder = m_ShowUnreachableHolder;
				if (showUnreachableHolder != value)
				{
					global::ManagedUI.Interop.EditableBoolViewModel obj = showUnreachableHolder;
					m_ShowUnreachableHolder = value;
					RaisePropertyChanged("ShowUnreachableHolder");
					obj?.Dispose();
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
						PreviewOpacity = e;
					});
				}
				global::ManagedUI.Interop.EditableDoubleViewModel previewOpacity = m_PreviewOpacity;
				if (previewOpacity != value)
				{
					global::ManagedUI.Interop.EditableDoubleViewModel obj = previewOpacity;
					m_PreviewOpacity = value;
					RaisePropertyChanged("PreviewOpacity");
					obj?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// The disposed flag is set inside try so base.Dispose always runs, even if flagging
		/// throws. Repeated calls reach base.Dispose again each time.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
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
			// The finalizer path does no local work and only forwards to the base with false.
			try
			{
			}
			finally
			{
				base.Dispose(false);
			}
		}
	}
}
