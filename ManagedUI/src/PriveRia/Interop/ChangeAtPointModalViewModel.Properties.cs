/*
 * The public surface of the change-at-point view model. Every wrapped object (commands, edit
 * models, collections) sits behind a private setter. For a non-null value, that setter registers a
 * destroyer callback; it then stores the new value, raises PropertyChanged, and only afterwards
 * disposes the previous instance, so the view model frees whatever it replaces.
 * ChangeSettingsState folds the seven Change switches into one tri-state value, and its setter
 * flips all seven together. IsCoolantVisible combines two native flags.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Windows.Input;

using ManagedUI.Interop;
using MCCoreBase.Interop.Toolpath;

namespace PriveRia.Interop {
	public partial class ChangeAtPointModalViewModel {
		[global::System.ComponentModel.DisplayName("EnumApplyTextAt")]
		public ICommand? EnumApplyTextAtCommand {
			get => m_EnumApplyTextAtCommand;
			private set {
				// The destroyer callback assigns through this same setter, so a callback given
				// null stores null here and disposes the current command.
				if (value is not null)
					RegisterCommandDestroyer(command => EnumApplyTextAtCommand = command);
				ICommand? previous = m_EnumApplyTextAtCommand;
				// Assigning the instance already held raises nothing and disposes nothing, which
				// keeps the live command usable.
				if (!ReferenceEquals(previous, value)) {
					m_EnumApplyTextAtCommand = value;
					// Raised before the old command is disposed, so bindings move to the new
					// command first; the old one is disposed only if it implements IDisposable.
					RaisePropertyChanged(nameof(EnumApplyTextAtCommand));
					(previous as IDisposable)?.Dispose();
				}
				// Keeps this view model reachable until the setter has finished.
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Same ownership pattern as EnumApplyTextAtCommand; the constructor sets it to a command
		/// that parses its string parameter as a TextType.
		/// </summary>
		[global::System.ComponentModel.DisplayName("EnumInsertTextAs")]
		public ICommand? EnumInsertTextAsCommand {
			get => m_EnumInsertTextAsCommand;
			private set {
				if (value is not null)
					RegisterCommandDestroyer(command => EnumInsertTextAsCommand = command);
				ICommand? previous = m_EnumInsertTextAsCommand;
				if (!ReferenceEquals(previous, value)) {
					m_EnumInsertTextAsCommand = value;
					RaisePropertyChanged(nameof(EnumInsertTextAsCommand));
					(previous as IDisposable)?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Same pattern; the constructor's command asks the host to add canned text and then
		/// rebuilds CannedText.
		/// </summary>
		[global::System.ComponentModel.DisplayName("AddCannedText")]
		public ICommand? AddCannedTextCommand {
			get => m_AddCannedTextCommand;
			private set {
				if (value is not null)
					RegisterCommandDestroyer(command => AddCannedTextCommand = command);
				ICommand? previous = m_AddCannedTextCommand;
				if (!ReferenceEquals(previous, value)) {
					m_AddCannedTextCommand = value;
					RaisePropertyChanged(nameof(AddCannedTextCommand));
					(previous as IDisposable)?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Same pattern; the constructor's command asks the host to remove canned text and then
		/// rebuilds CannedText.
		/// </summary>
		[global::System.ComponentModel.DisplayName("RemoveCannedText")]
		public ICommand? RemoveCannedTextCommand {
			get => m_RemoveCannedTextCommand;
			private set {
				if (value is not null)
					RegisterCommandDestroyer(command => RemoveCannedTextCommand = command);
				ICommand? previous = m_RemoveCannedTextCommand;
				if (!ReferenceEquals(previous, value)) {
					m_RemoveCannedTextCommand = value;
					RaisePropertyChanged(nameof(RemoveCannedTextCommand));
					(previous as IDisposable)?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Edit model over model-&gt;ChangeJumpHeight, one of the seven switches read by
		/// ChangeSettingsState. Unlike the command properties, the previous value is disposed
		/// directly, without a cast.
		/// </summary>
		public EditableBoolViewModel? ChangeJumpHeight {
			get => m_ChangeJumpHeight;
			private set {
				if (value is not null)
					RegisterEditableBoolDestroyer(setting => ChangeJumpHeight = setting);
				EditableBoolViewModel? previous = m_ChangeJumpHeight;
				if (!ReferenceEquals(previous, value)) {
					m_ChangeJumpHeight = value;
					RaisePropertyChanged(nameof(ChangeJumpHeight));
					previous?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Edit model over model-&gt;JumpHeight, created by the constructor; it follows the same
		/// replace-then-dispose rule.
		/// </summary>
		public EditableDoubleViewModel? JumpHeight {
			get => m_JumpHeight;
			private set {
				if (value is not null)
					RegisterEditableDoubleDestroyer(setting => JumpHeight = setting);
				EditableDoubleViewModel? previous = m_JumpHeight;
				if (!ReferenceEquals(previous, value)) {
					m_JumpHeight = value;
					RaisePropertyChanged(nameof(JumpHeight));
					previous?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Switch over model-&gt;ChangeClearance, part of the ChangeSettingsState fold.
		/// </summary>
		public EditableBoolViewModel? ChangeClearance {
			get => m_ChangeClearance;
			private set {
				if (value is not null)
					RegisterEditableBoolDestroyer(setting => ChangeClearance = setting);
				EditableBoolViewModel? previous = m_ChangeClearance;
				if (!ReferenceEquals(previous, value)) {
					m_ChangeClearance = value;
					RaisePropertyChanged(nameof(ChangeClearance));
					previous?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Edit model over model-&gt;Clearance.
		/// </summary>
		public EditableDoubleViewModel? Clearance {
			get => m_Clearance;
			private set {
				if (value is not null)
					RegisterEditableDoubleDestroyer(setting => Clearance = setting);
				EditableDoubleViewModel? previous = m_Clearance;
				if (!ReferenceEquals(previous, value)) {
					m_Clearance = value;
					RaisePropertyChanged(nameof(Clearance));
					previous?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Switch over model-&gt;ChangeRetract, part of the ChangeSettingsState fold.
		/// </summary>
		public EditableBoolViewModel? ChangeRetract {
			get => m_ChangeRetract;
			private set {
				if (value is not null)
					RegisterEditableBoolDestroyer(setting => ChangeRetract = setting);
				EditableBoolViewModel? previous = m_ChangeRetract;
				if (!ReferenceEquals(previous, value)) {
					m_ChangeRetract = value;
					RaisePropertyChanged(nameof(ChangeRetract));
					previous?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Edit model over model-&gt;Retract.
		/// </summary>
		public EditableDoubleViewModel? Retract {
			get => m_Retract;
			private set {
				if (value is not null)
					RegisterEditableDoubleDestroyer(setting => Retract = setting);
				EditableDoubleViewModel? previous = m_Retract;
				if (!ReferenceEquals(previous, value)) {
					m_Retract = value;
					RaisePropertyChanged(nameof(Retract));
					previous?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Switch over model-&gt;ChangeDepth, part of the ChangeSettingsState fold.
		/// </summary>
		public EditableBoolViewModel? ChangeDepth {
			get => m_ChangeDepth;
			private set {
				if (value is not null)
					RegisterEditableBoolDestroyer(setting => ChangeDepth = setting);
				EditableBoolViewModel? previous = m_ChangeDepth;
				if (!ReferenceEquals(previous, value)) {
					m_ChangeDepth = value;
					RaisePropertyChanged(nameof(ChangeDepth));
					previous?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Edit model over model-&gt;Depth.
		/// </summary>
		public EditableDoubleViewModel? Depth {
			get => m_Depth;
			private set {
				if (value is not null)
					RegisterEditableDoubleDestroyer(setting => Depth = setting);
				EditableDoubleViewModel? previous = m_Depth;
				if (!ReferenceEquals(previous, value)) {
					m_Depth = value;
					RaisePropertyChanged(nameof(Depth));
					previous?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Switch over model-&gt;ChangeFeedRate, part of the ChangeSettingsState fold.
		/// </summary>
		public EditableBoolViewModel? ChangeFeedRate {
			get => m_ChangeFeedRate;
			private set {
				if (value is not null)
					RegisterEditableBoolDestroyer(setting => ChangeFeedRate = setting);
				EditableBoolViewModel? previous = m_ChangeFeedRate;
				if (!ReferenceEquals(previous, value)) {
					m_ChangeFeedRate = value;
					RaisePropertyChanged(nameof(ChangeFeedRate));
					previous?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Edit model over model-&gt;FeedRate.
		/// </summary>
		public EditableDoubleViewModel? FeedRate {
			get => m_FeedRate;
			private set {
				if (value is not null)
					RegisterEditableDoubleDestroyer(setting => FeedRate = setting);
				EditableDoubleViewModel? previous = m_FeedRate;
				if (!ReferenceEquals(previous, value)) {
					m_FeedRate = value;
					RaisePropertyChanged(nameof(FeedRate));
					previous?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Switch over model-&gt;ChangeDwell, part of the ChangeSettingsState fold.
		/// </summary>
		public EditableBoolViewModel? ChangeDwell {
			get => m_ChangeDwell;
			private set {
				if (value is not null)
					RegisterEditableBoolDestroyer(setting => ChangeDwell = setting);
				EditableBoolViewModel? previous = m_ChangeDwell;
				if (!ReferenceEquals(previous, value)) {
					m_ChangeDwell = value;
					RaisePropertyChanged(nameof(ChangeDwell));
					previous?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Edit model over model-&gt;Dwell.
		/// </summary>
		public EditableDoubleViewModel? Dwell {
			get => m_Dwell;
			private set {
				if (value is not null)
					RegisterEditableDoubleDestroyer(setting => Dwell = setting);
				EditableDoubleViewModel? previous = m_Dwell;
				if (!ReferenceEquals(previous, value)) {
					m_Dwell = value;
					RaisePropertyChanged(nameof(Dwell));
					previous?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// The seventh switch in the fold; unlike the others, it has no paired double value among
		/// these properties.
		/// </summary>
		public EditableBoolViewModel? ChangeStop {
			get => m_ChangeStop;
			private set {
				if (value is not null)
					RegisterEditableBoolDestroyer(setting => ChangeStop = setting);
				EditableBoolViewModel? previous = m_ChangeStop;
				if (!ReferenceEquals(previous, value)) {
					m_ChangeStop = value;
					RaisePropertyChanged(nameof(ChangeStop));
					previous?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Edit model over the model's ManualText, registered through the string destroyer rather
		/// than the bool or double one.
		/// </summary>
		public EditableStringViewModel? ManualText {
			get => m_ManualText;
			private set {
				if (value is not null)
					RegisterEditableStringDestroyer(text => ManualText = text);
				EditableStringViewModel? previous = m_ManualText;
				if (!ReferenceEquals(previous, value)) {
					m_ManualText = value;
					RaisePropertyChanged(nameof(ManualText));
					previous?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Replaced wholesale by ReadCannedText after every add or remove; the setter disposes the
		/// previous collection once the new one is published.
		/// </summary>
		public CannedTextReferenceViewModelCollection? CannedText {
			get => m_CannedText;
			private set {
				if (value is not null)
					RegisterCannedTextDestroyer(collection => CannedText = collection);
				CannedTextReferenceViewModelCollection? previous = m_CannedText;
				if (!ReferenceEquals(previous, value)) {
					m_CannedText = value;
					RaisePropertyChanged(nameof(CannedText));
					previous?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Built once from model-&gt;CannedTextOptions in the constructor.
		/// </summary>
		public CannedTextOptionReferenceViewModelCollection? CannedTextOptions {
			get => m_CannedTextOptions;
			private set {
				if (value is not null)
					RegisterCannedTextOptionsDestroyer(collection => CannedTextOptions = collection);
				CannedTextOptionReferenceViewModelCollection? previous = m_CannedTextOptions;
				if (!ReferenceEquals(previous, value)) {
					m_CannedTextOptions = value;
					RaisePropertyChanged(nameof(CannedTextOptions));
					previous?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Built once from model-&gt;Coolant; IsCoolantVisible decides whether it is shown.
		/// </summary>
		public CoolantReferenceViewModelCollection? Coolant {
			get => m_Coolant;
			private set {
				if (value is not null)
					RegisterCoolantDestroyer(collection => Coolant = collection);
				CoolantReferenceViewModelCollection? previous = m_Coolant;
				if (!ReferenceEquals(previous, value)) {
					m_Coolant = value;
					RaisePropertyChanged(nameof(Coolant));
					previous?.Dispose();
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Tri-state summary of the seven switches for a select-all box: false when none are on,
		/// true when all are on, null for a mix.
		/// </summary>
		public bool? ChangeSettingsState {
			get {
				// The cached field is cleared first, so a mix that matches neither branch below
				// returns null.
				m_ChangeSettingsState = null;
				// Both folds start from the first switch; anySelected ORs in the rest and
				// allSelected ANDs them. Example: with JumpHeight and Dwell on and the other five
				// off, anySelected is true and allSelected is false, so the result is null.
				bool anySelected = this.m_ChangeJumpHeight.Value;
				bool allSelected = this.m_ChangeJumpHeight.Value;
				anySelected |= this.m_ChangeClearance.Value;
				allSelected &= this.m_ChangeClearance.Value;
				anySelected |= this.m_ChangeRetract.Value;
				allSelected &= this.m_ChangeRetract.Value;
				anySelected |= this.m_ChangeDepth.Value;
				allSelected &= this.m_ChangeDepth.Value;
				anySelected |= this.m_ChangeFeedRate.Value;
				allSelected &= this.m_ChangeFeedRate.Value;
				anySelected |= this.m_ChangeDwell.Value;
				allSelected &= this.m_ChangeDwell.Value;
				anySelected |= this.m_ChangeStop.Value;
				allSelected &= this.m_ChangeStop.Value;
				// The none-on test comes before the all-on test, so seven switches off give false.
				if (!anySelected)
					m_ChangeSettingsState = false;
				else if (allSelected)
					m_ChangeSettingsState = true;

				GC.KeepAlive(this);
				return m_ChangeSettingsState;
			}
			// Reads the current state rather than the assigned value. False or null (a mix) turns
			// every switch on, and true turns every switch off. Example: with three of seven on,
			// the read gives null, so all seven become true.
			set {
				var result = ChangeSettingsState;
				var negative = !(result ?? false);
				// This setter raises nothing itself; bindings learn of the change only through
				// OnChangeSettingsValuePropertyChanged, which re-raises ChangeSettingsState
				// whenever a switch reports a Value change.
				this.m_ChangeJumpHeight.Value = negative;
				this.m_ChangeClearance.Value = negative;
				this.m_ChangeRetract.Value = negative;
				this.m_ChangeDepth.Value = negative;
				this.m_ChangeFeedRate.Value = negative;
				this.m_ChangeDwell.Value = negative;
				this.m_ChangeStop.Value = negative;
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// The NCLocation choices, filled by the constructor; the list is read-only.
		/// </summary>
		public IEnumerable<CannedTextReferenceViewModel.NCLocation>? NCLocations => m_NCLocations;

		/// <summary>
		/// True only when the machine is not mill-turn and coolant comes from the post; both flags
		/// are read from the native model on each access.
		/// </summary>
		public bool IsCoolantVisible => !IsMillTurnMachine && IsUsingCoolantFromPost;
	}
}
