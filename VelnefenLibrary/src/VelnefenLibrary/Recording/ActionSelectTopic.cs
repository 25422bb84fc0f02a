/*
 * A recorded topic selection that also acts as a container. Actions added to it go into its own
 * list, or to its current layer when that layer is on the action's row. SelectLayer records an
 * ActionSelectLayer in this topic and makes it current, so later actions on that row nest under
 * it. Execute and InsertCommands run the children in order and stop at the first one that returns
 * false. GetDebugInfo writes this topic's line, then its children indented two steps deeper.
 */
using VelnefenLibrary.DataTypes;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Versioning;

namespace VelnefenLibrary.Recording
{
   public class ActionSelectTopic : IActionCell
   {
      public string LastErrorMessage { get; private set; }
      public Exception LastException { get; private set; }
      public string Details
      {
         get => string.Format("Select row {0} '{1}'", Topic?.Row, Topic?.Identifier);
      }

      public PageTypeDefinition.info_pagetyp Topic { get; private set; }
      public List<WriteAction> Actions { get; private set; }

      /// <summary>
      /// Row and Column stay -1 when the page is null, and Description then reports "Dummy topic".
      /// </summary>
      public int Row { get; private set; } = -1;
      public int Column { get; private set; } = -1;
      public int Index { get; set; } = -1;
      public ActionSelectLayer CurrentLayer { get; private set; }

      public ActionSelectTopic(PageTypeDefinition.info_pagetyp page)
      {
         Topic = page;
         if (Topic != null)
         {
            Row = Topic.Row;
            Column = Topic.Column;
         }
      }

      public string GetDebugInfo(ref string text)
      {
         string indent = ActionRecording.Indent();
         string result = string.Format("{0:D3} {1}Select topic, '{2}'\n",
                                       Index,  indent, Description());
         text += result;
         if (Actions != null)
         {
            ActionRecording.PrintIndent += 2;
            foreach (WriteAction action in Actions)
            {
               action.Action.GetDebugInfo(ref text);
            }
            ActionRecording.PrintIndent -= 2;
         }
         // Only this topic's own line is returned; the children's lines are appended to text
         // alone.
         return result;
      }

      public void PrintDebug()
      {
         string temp = "";
         Debug.Write(GetDebugInfo(ref temp));
      }

      /// <summary>
      /// The children run in order, and the first false result stops the loop. With no children,
      /// the result is true.
      /// </summary>
      public bool InsertCommands()
      {
         bool result = true;
         if (Actions != null)
         {
            foreach (WriteAction action in Actions)
            {
               result &= action.Action.InsertCommands();
               if (!result)
               {
                  break;
               }
            }
         }
         return result;
      }

      /// <summary>
      /// Every child receives the description passed to this topic, not the one stored with the
      /// child. With no children, the result is true.
      /// </summary>
      public bool Execute(string description)
      {
         bool result = true;
         if (Actions != null)
         {
            foreach (WriteAction action in Actions)
            {
               result &= action.Action.Execute(description);
               if (!result)
               {
                  break;
               }
            }
         }
         return result;
      }

      public string Description()
      {
         return (Topic == null) ? "Dummy topic" : string.Format("{0} (Row {1})", Topic.Identifier, Row);
      }

      public WriteAction Add(IActionCell action, string description)
      {
         WriteAction writeAction = null;

         LastErrorMessage = "";
         LastException = null;
         // With no layer, or a layer on another row, the action joins this topic's list and gets
         // the next global index. Otherwise the current layer takes it, for example a layer on row
         // 4 receives an action on row 4.
         if (CurrentLayer == null || CurrentLayer.Row != action.Row)
         {
            if (Actions == null)
            {
               Actions = new List<WriteAction>();
            }
            Actions.Add(writeAction = new WriteAction(action, description));
            action.Index = ++ActionRecording.DebugIndex;
            ActionRecording.s_AllActions.Add((action, description));
         }
         else
         {
            writeAction = CurrentLayer.Add(action, description);
         }
         return writeAction;
      }

      public bool SelectLayer(PageTypeDefinition.layer_pagetyp page)
      {
         bool result = false;

         LastErrorMessage = "";
         LastException = null;
         if (page != null)
         {
            // For a layer page, the layer number comes from page.Layer.
            ActionSelectLayer action = new ActionSelectLayer(page.Row, page.Column, page.Layer,
                                                                     Topic.Identifier + " - " + page.Identifier);
            // Debug builds check that switching layers stays on the row of the previous layer.
            Debug.Assert(CurrentLayer == null || CurrentLayer.Row == page.Row);
            // Clearing CurrentLayer before Add stores the new layer selection in this topic's
            // list. Otherwise Add would nest it inside the previous layer on the same row.
            CurrentLayer = null;
            Add(action, string.Format("Page[{0:D2} | {1:D2}] {2} - {3}",
                                      page.Row, page.Column, Topic.Identifier, page.Identifier));
            CurrentLayer = action;
            result = true;
         }
         else
         {
            LastErrorMessage = "Can't select layer, because layer page is NULL.";
         }
         return result;
      }

      public bool SelectLayer(PageTypeDefinition.list_pagetyp page)
      {
         bool result = false;

         LastErrorMessage = "";
         LastException = null;
         if (page != null)
         {
            // For a list page, page.Index serves as the layer number; the rest matches the
            // layer_pagetyp overload.
            ActionSelectLayer action = new ActionSelectLayer(page.Row, page.Column, page.Index,
                                                                     Topic.Identifier + " - " + page.Identifier );
            Debug.Assert(CurrentLayer == null || CurrentLayer.Row == page.Row);
            CurrentLayer = null;
            Add(action, string.Format("Page[{0:D2} | {1:D2}] {2} - {3}",
                                      page.Row, page.Column, Topic.Identifier, page.Identifier));
            CurrentLayer = action;
            result = true;
         }
         else
         {
            LastErrorMessage = "Can't select layer, because list page is NULL.";
         }
         return result;
      }
   }
}
