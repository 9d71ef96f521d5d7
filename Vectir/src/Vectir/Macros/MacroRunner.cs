/*
 * Runs a macro's commands one after another, pausing where the list has delay items and starting
 * over where it has repeat items. RunMacro finds the commands group, resets state and calls
 * StartMacro, which calls RunCommands. RunCommands runs commands in a loop until it reaches a
 * delay, then stops; the timer's Elapsed handler resumes it at the next item. Stop requests and
 * the normal end both go through MacroFinished, which tells the caller only once.
 */
using System;
using System.Timers;
using Vectir.ConfigTreeView.Config;
using Vectir.Plugins;
using VectirInterface;
using Timer = System.Timers.Timer;

namespace Vectir.Macros
{
	[Serializable]
	public class MacroRunner
	{
		private Timer delayTimer;
		private MacroRunData macroData;
		private ConfigNode macroCommands;
		private ConfigNode activeMacroItem;
		private ConfigNode lastMacro;
		/// <summary>
		/// Index into the command group's sub-nodes of the item to run next.
		/// </summary>
		private int commandTracker;
		private bool stopMacroRequest = false;
		/// <summary>
		/// Number of restarts done by repeat items during this run of the macro; RunMacro resets it
		/// to zero.
		/// </summary>
		private int repeatCntr;
		private bool finishedNotified = false;


		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void RunMacro(object e)
		{
			macroData = (MacroRunData) e;
			macroCommands = null;
			macroData.MacroNode.BindStopMacroDelegate(new StopMacroDelegate(OnStopMacro));

			// If more than one group matches, the last one found is used.
			foreach (ConfigNode node in macroData.MacroNode.SubNodes)
			{
				if (node.NodeType == ConfigNodeType.Group && node.GroupType == ConfigGroupType.MacroCommands)
				{
					macroCommands = node;
				}
			}

			if (delayTimer == null)
			{
				delayTimer = new Timer();
				delayTimer.Enabled = false;
				// The timer is created once and reused by later runs, so the Elapsed handler is
				// attached only once.
				delayTimer.Elapsed += new ElapsedEventHandler(OnDelayTmrEvent);
			}

			repeatCntr = 0;
			stopMacroRequest = false;
			finishedNotified = false;

			if (macroCommands.SubNodes == null)
			{
				MacroFinished();
				return;
			}

			if (macroCommands.SubNodes.Count <= 0)
			{
				MacroFinished();
				return;
			}

			foreach (ConfigNode node in macroCommands.SubNodes)
			{
				node.MacroItemActive = false;
			}

			StartMacro();
		}

		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void StartMacro()
		{
			commandTracker = 0;
			RunCommands();
		}

		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void RunCommands()
		{
			// Command items run in turn without waiting. A delay item starts the timer and lets
			// the method return, and OnDelayTmrEvent continues from the following item.
			nextCommand:
			if (commandTracker >= macroCommands.SubNodes.Count)
			{
				commandTracker = macroCommands.SubNodes.Count;
			}

			while (commandTracker < macroCommands.SubNodes.Count && !macroCommands.SubNodes[commandTracker].Enabled)
			{
				commandTracker++;
			}

			if (commandTracker >= macroCommands.SubNodes.Count || stopMacroRequest)
			{
				MacroFinished();
			}
			else
			{
				bool itemHandled = true;
				activeMacroItem = macroCommands.SubNodes[commandTracker];

				if (activeMacroItem == null)
				{
					itemHandled = false;
				}
				else if (activeMacroItem.NodeType == ConfigNodeType.Command)
				{
					if (lastMacro != null)
					{
						lastMacro.MacroItemActive = false;
					}
					lastMacro = activeMacroItem;
					activeMacroItem.MacroItemActive = true;
					macroData.iPluginManager.RunCommand(activeMacroItem.Command, default(RemoteProfileEventType));
					commandTracker++;
					goto nextCommand;
				}
				else if (activeMacroItem.NodeType == ConfigNodeType.MacroItem)
				{
					if (activeMacroItem.MacroItemType == ConfigMacroItemType.Delay)
					{
						delayTimer.Interval = activeMacroItem.Delay.TotalMilliseconds;
						if (!stopMacroRequest)
						{
							delayTimer.Start();
						}
					}
					else if (activeMacroItem.MacroItemType == ConfigMacroItemType.Repeat)
					{
						// With RepeatCount 2, the first two visits restart from the top and the
						// third visit finishes, so the list runs three times. With a count of zero
						// or less the counter stays zero and the list restarts on every visit.
						if (repeatCntr < activeMacroItem.RepeatCount)
						{
							repeatCntr++;
							commandTracker = 0;
							goto nextCommand;
						}
						else if (repeatCntr != 0)
						{
							MacroFinished();
						}
						else
						{
							commandTracker = 0;
							goto nextCommand;
						}
					}
				}
				else
				{
					itemHandled = false;
				}

				if (!itemHandled)
				{
					commandTracker++;
					goto nextCommand;
				}
			}

			if (stopMacroRequest)
			{
				MacroFinished();
			}
		}

		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void MacroFinished()
		{
			// Both the stop delegate and the end of the run call this, so the flag keeps the
			// callback from firing twice.
			if (finishedNotified)
			{
				return;
			}
			finishedNotified = true;

			foreach (ConfigNode cmds in macroCommands.SubNodes)
			{
				cmds.MacroItemActive = false;
			}

			macroData.MacroFinishedDlgte(macroData.MacroNode);
		}

		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnDelayTmrEvent(object sender, ElapsedEventArgs args)
		{
			// System.Timers.Timer repeats by default, so it is stopped here to make each delay
			// fire once.
			delayTimer.Stop();
			// Moves past the delay item that started the timer.
			commandTracker++;
			if (!stopMacroRequest)
			{
				RunCommands();
			}
		}

		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool OnStopMacro()
		{
			// The flag makes a delay that has already elapsed, or a RunCommands call in progress,
			// stop instead of going on.
			stopMacroRequest = true;
			if (delayTimer != null)
			{
				delayTimer.Stop();
			}
			MacroFinished();
			return true;
		}
	}
}
