/*
 * Records write actions as a tree and replays them. WriteActions holds the root list, and
 * SelectTopic makes an ActionSelectTopic the current topic. Later cell actions on that topic's row
 * are routed into the topic, and from there into its current layer, instead of the root. Every
 * added action gets the next global ActionRecording.DebugIndex and is also appended to
 * ActionRecording.s_AllActions. Execute prints the debug dump, then runs the root actions in order
 * and stops at the first failure. A topic must be selected before SelectLayer has any effect.
 */
using VelnefenLibrary.DataTypes;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Versioning;


namespace VelnefenLibrary.Recording
{
   /// <summary>
   /// Pairs an action with the description recorded for it; both are fixed in the constructor.
   /// </summary>
   public class WriteAction
   {
      public WriteAction(IAction action, string text)
      {
         Action = action;
         Description = text;
      }
      public IAction Action { get; private set; }
      public string Description { get; private set; }
   }

   public class WriteActions
   {
      public WriteActions(string text)
      {
         Description = text;
      }

      public WriteAction Add(IActionCell action, string description)
      {
         WriteAction result = null;
         // With a topic on row 4, an action on row 4 goes into the topic and one on row 5 goes to
         // the root. A new ActionSelectTopic always goes to the root, so topics never nest.
         if ( CurrentTopic != null && CurrentTopic.Row == action.Row
            && !(action is ActionSelectTopic) )
         {
             result = CurrentTopic.Add(action, description);
         }
         else
         {
            result = Add((IAction)action, description);
         }

         return result;
      }

      /// <summary>
      /// Creates the list on first use and always returns the new entry. The index counter is
      /// shared by every recorder and topic, so indices follow global recording order.
      /// </summary>
      public WriteAction Add(IAction action, string description)
      {
         WriteAction result = null;
         if (Actions == null)
         {
            Actions = new List<WriteAction>();
         }
         Actions.Add(result = new WriteAction(action, description));
         action.Index = ++ActionRecording.DebugIndex;
         ActionRecording.s_AllActions.Add((action, description));

         return result;
      }

      /// <summary>
      /// Records a placeholder ActionNothingToDo. It passes through the same routing as any cell
      /// action.
      /// </summary>
      public WriteAction Add(string description, string details)
      {
         return Add((IActionCell)new ActionNothingToDo(details), description);
      }

      /// <summary>
      /// Placeholder tied to a cell position, so it lands in the current topic when its row matches
      /// the topic's row.
      /// </summary>
      public WriteAction Add(int row, int column, string description, string details)
      {
         return Add((IActionCell)new ActionNothingToDo(row, column, details), description);
      }

      /// <summary>
      /// A null page returns false and leaves LastErrorMessage empty. The new topic replaces
      /// CurrentTopic, and the earlier topic stays in the root list.
      /// </summary>
      public bool SelectTopic(PageTypeDefinition.info_pagetyp page)
      {
         bool result = false;

         LastErrorMessage = "";
         if (page != null)
         {
            ActionSelectTopic action = new ActionSelectTopic(page);
            WriteAction write_action = Add(action, string.Format("Page[{0:D2} | {1:D2}] {2}", page.Row, page.Column, page.Identifier));
            if (write_action != null)
            {
               CurrentTopic = action;
               result = true;
            }
            else
            {
               LastErrorMessage += "Failed to add action to records.";
            }
         }
         return result;
      }

      public bool SelectTopic(DeviceMatrix matrix, PageTypeDefinition.Page page)
      {
         bool result = false;

         LastErrorMessage = "";
         if (matrix != null)
         {
            if (page != null)
            {
               // The topic is the info page at column 0 of the given page's row. The recorded
               // description uses the given page's position and identifier, not the info page's.
               PageTypeDefinition.Page info = matrix.Cell(page.Row, 0);
               if (info is PageTypeDefinition.info_pagetyp)
               {
                  ActionSelectTopic action = new ActionSelectTopic(info as PageTypeDefinition.info_pagetyp);
                  WriteAction write_action = Add(action, string.Format("Page[{0:D2} | {1:D2}] {2}", page.Row, page.Column, page.Identifier));
                  if (write_action != null)
                  {
                     CurrentTopic = action;
                     result = true;
                  }
                  else
                  {
                     LastErrorMessage += "Failed to add action to records.";
                  }
               }
               else
               {
                  LastErrorMessage = string.Format("Can't select topic, because couldn't find info page [{0} | 0].", page.Row);
               }
            }
            else
            {
               LastErrorMessage = "Can't select topic for page, which is NULL.";
            }
         }
         else
         {
            LastErrorMessage = "Can't select topic" + (page != null ? string.Format(" for page [{0} | {1}]", page.Row, page.Column) : "") + ", because matrix is NULL.";
         }
         return result;
      }

      /// <summary>
      /// Acts only when a topic is selected on the same row as the page. Otherwise it returns false
      /// with an empty message and records nothing.
      /// </summary>
      public bool SelectLayer(PageTypeDefinition.layer_pagetyp page)
      {
         bool result = false;

         LastErrorMessage = "";
         if (CurrentTopic != null)
         {
            if (CurrentTopic.Row == page.Row)
            {
               result = CurrentTopic.SelectLayer(page);
            }
         }
         return result;
      }

      public bool SelectLayer(PageTypeDefinition.list_pagetyp page)
      {
         bool result = false;

         LastErrorMessage = "";
         if (CurrentTopic != null)
         {
            if (CurrentTopic.Row == page.Row)
            {
               result = CurrentTopic.SelectLayer(page);
            }
         }
         return result;
      }

      /// <summary>
      /// Each root action receives the description stored with it. The first failure stops the
      /// loop, and the message names both the action and its description.
      /// </summary>
      public bool Execute()
      {
         bool result = true;

         PrintDebug();
         foreach (WriteAction action in Actions)
         {
            if (!action.Action.Execute(action.Description))
            {
               LastErrorMessage = "Failed to execute " + action.Action.Description() + ", while doing action '" + action.Description + "'.";
               result = false;
               break;
            }
         }
         return result;
      }
      /// <summary>
      /// The passed text is not changed; the return value is that text followed by the dump.
      /// </summary>
      public string GetDebugInfo(ref string text)
      {
         return text + GetDebugInfo();
      }

      public string GetDebugInfo()
      {
         string temp = "";
         // A recorder with no actions yet reports 0 root actions.
         temp = string.Format("-------------------- Recorded Parametrization --------------------\nRoot actions  : {0}\n", Actions?.Count ?? 0);
         temp += string.Format("Description   : '{0}'\n", Description);
         temp += string.Format("Current Topic : {0}\n",
                               CurrentTopic == null ? "NULL"
                               : string.Format("row {0}, {1}", CurrentTopic.Row, CurrentTopic.Topic?.Identifier));
         temp += string.Format("Current Layer : {0}\n",
                               CurrentTopic?.CurrentLayer == null ? "NULL"
                               : string.Format("{0}, '{1}'", CurrentTopic.CurrentLayer.Layer, CurrentTopic.CurrentLayer.Description()));
         // Resets the shared indent to 2 so each dump starts at the same depth; topics raise and
         // restore it for their children.
         ActionRecording.PrintIndent = 2;
         if (Actions != null)
         {
            foreach (WriteAction action in Actions)
            {
               if (action.Action != null)
               {
                  action.Action.GetDebugInfo(ref temp);
               }
               else
               {
                  temp += $"{ActionRecording.Indent()}Action is NULL! (this must not be - check why)";
               }
            }
         } else
         {
            temp += $"Actions is null -> no actions recorded.\n";
         }
         temp += "------------------------------------------------------------------\n";
         return temp;
      }

      public void PrintDebug()
      {
         string all = "\n";
         Debug.Write(GetDebugInfo(ref all));
      }
      /// <summary>
      /// Debug builds assert that VelnefenST3Production exists. Each root action's InsertCommands
      /// is then called in order, and its results are not combined here.
      /// </summary>
      public void InsertCommands()
      {
         Debug.Assert(VelnefenSTLibrary.VelnefenST3Production != null);
         foreach (WriteAction action in Actions)
         {
            if (action.Action != null)
            {
               action.Action.InsertCommands();
            }
            else
            {
               Debug.WriteLine($"{ActionRecording.Indent()}Action is NULL! (this must not be - check why)");
            }
         }
      }

      /// <summary>
      /// Null until the first Add.
      /// </summary>
      public List<WriteAction> Actions { get; private set; }

      public string Description { get; private set; }

      public string LastErrorMessage { get; private set; }
      /// <summary>
      /// Set only by a successful SelectTopic; this class never resets it.
      /// </summary>
      public ActionSelectTopic CurrentTopic { get; private set; }
   }
}
