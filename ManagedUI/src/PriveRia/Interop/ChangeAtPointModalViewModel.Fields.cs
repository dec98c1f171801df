/*
 * Holds the backing state for the change-at-point view model and its extra disposal step. The
 * constructor attaches OnChangeSettingsValuePropertyChanged to each of the seven change switches.
 * On an explicit Dispose, that handler is taken off every switch still present before the base
 * Dispose runs, and the finally makes the base run even if detaching throws. The finalizer path
 * goes straight to the base.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

using ManagedUI.Interop;

namespace PriveRia.Interop {
	public partial class ChangeAtPointModalViewModel : ViewModelBase {
		private bool m_IsDisposed;
		private ICommand? m_EnumApplyTextAtCommand;
		private ICommand? m_EnumInsertTextAsCommand;
		private ICommand? m_AddCannedTextCommand;
		private ICommand? m_RemoveCannedTextCommand;
		private EditableBoolViewModel? m_ChangeJumpHeight;
		private EditableDoubleViewModel? m_JumpHeight;
		private EditableBoolViewModel? m_ChangeClearance;
		private EditableDoubleViewModel? m_Clearance;
		private EditableBoolViewModel? m_ChangeRetract;
		private EditableDoubleViewModel? m_Retract;
		private EditableBoolViewModel? m_ChangeDepth;
		private EditableDoubleViewModel? m_Depth;
		private EditableBoolViewModel? m_ChangeFeedRate;
		private EditableDoubleViewModel? m_FeedRate;
		private EditableBoolViewModel? m_ChangeDwell;
		private EditableDoubleViewModel? m_Dwell;
		private EditableBoolViewModel? m_ChangeStop;
		private EditableStringViewModel? m_ManualText;
		private MCCoreBase.Interop.Toolpath.CannedTextReferenceViewModelCollection? m_CannedText;
		private MCCoreBase.Interop.Toolpath.CannedTextOptionReferenceViewModelCollection? m_CannedTextOptions;
		private MCCoreBase.Interop.Toolpath.CoolantReferenceViewModelCollection? m_Coolant;
		/// <summary>
		/// Written by the ChangeSettingsState getter on every read: false when no switch is on,
		/// true when all are on, null otherwise.
		/// </summary>
		private bool? m_ChangeSettingsState;
		/// <summary>
		/// Filled once in the constructor with every NCLocation value of
		/// CannedTextReferenceViewModel.
		/// </summary>
		private IEnumerable<MCCoreBase.Interop.Toolpath.CannedTextReferenceViewModel.NCLocation>? m_NCLocations;

		/// <summary>
		/// Without this step, each switch would keep a reference to this view model through its
		/// PropertyChanged event and keep raising ChangeSettingsState on it after disposal.
		/// </summary>
		private void DetachChangeSettingsHandlers() {
			EditableBoolViewModel? v = m_ChangeJumpHeight;
			if (v is not null)
				v.PropertyChanged -= OnChangeSettingsValuePropertyChanged;
			v = m_ChangeClearance;
			if (v is not null)
				v.PropertyChanged -= OnChangeSettingsValuePropertyChanged;
			v = m_ChangeRetract;
			if (v is not null)
				v.PropertyChanged -= OnChangeSettingsValuePropertyChanged;
			v = m_ChangeDepth;
			if (v is not null)
				v.PropertyChanged -= OnChangeSettingsValuePropertyChanged;
			v = m_ChangeFeedRate;
			if (v is not null)
				v.PropertyChanged -= OnChangeSettingsValuePropertyChanged;
			v = m_ChangeDwell;
			if (v is not null)
				v.PropertyChanged -= OnChangeSettingsValuePropertyChanged;
			v = m_ChangeStop;
			if (v is not null)
				v.PropertyChanged -= OnChangeSettingsValuePropertyChanged;
			GC.KeepAlive(this);
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				try {
					DetachChangeSettingsHandlers();
				} finally {
					base.Dispose(true);
				}
			} else {
				base.Dispose(false);
			}
		}
	}
}
