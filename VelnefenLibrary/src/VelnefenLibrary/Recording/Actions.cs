/*
 * Defines recordable device steps. Each step either adds itself as an entry to the shared list
 * VelnefenSTLibrary.VelnefenST3Production.commands through InsertCommands, or runs itself against
 * the device through Executor in Execute. Failures are reported by returning false and setting
 * LastErrorMessage; ActionExternalProgram.Execute is the exception and throws. ActionRecording
 * holds static state shared by all steps: a running step number, a flat list of every added step,
 * and the indent width used by the GetDebugInfo lines. ActionSelectLayer groups child steps. It
 * first selects its layer and then records or runs its children in order, and its Add method
 * numbers each child and registers it globally.
 */
using VelnefenLibrary;
using PageTypeDefinition;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BRIBEVIO.Helper;

namespace VelnefenLibrary.Recording
{
    /// <summary>
    /// Step that can only be recorded, as a "run" entry. Executing it is rejected with an
    /// exception.
    /// </summary>
    public class ActionExternalProgram : IAction
    {
        #region Fields

        #endregion
        #region Properties
        public string LastErrorMessage { get; set; }
        public Exception LastException { get; }
        public string Details { get; }
        public int Index { get; set; }
        public string Command { get; set; }
        /// <summary>
        /// Joined with single spaces and prefixed by one space when non-empty; a null or empty
        /// array adds nothing. Example: Command "tool" with Parameter {"-a", "b"} shows as "tool -a
        /// b".
        /// </summary>
        public string[] Parameter { get; set; }
        #endregion

        #region Methods
        public ActionExternalProgram(string command, string[] parameter, string details)
        {
            Command = command;
            Parameter = parameter;
            Details = details;
        }

        public string GetDebugInfo(ref string text)
        {
            string sIndent = ActionRecording.Indent();
            // The prefix is the index padded to three digits plus the current shared indent. An
            // index of 5 prints as "005", and -1 prints as "-001". The line is appended to the
            // caller's accumulator and also returned on its own.
            string info = $"{Index:D3} {sIndent}Run Program, '{Command}{(0 < Parameter?.Length ? " " + string.Join(" ", Parameter) : "")}'\n";
            text += info;
            return info;
        }
        public void PrintDebug()
        {
            string text = "";
            // The accumulator is a throwaway here, so only the returned line reaches the debug
            // output.
            System.Diagnostics.Debug.Write(GetDebugInfo(ref text));
        }
        public bool InsertCommands()
        {
            // The null-conditional check covers both a missing production object and a missing
            // command list. In either case nothing is recorded.
            if (VelnefenSTLibrary.VelnefenST3Production?.commands != null)
            {
                VelnefenSTLibrary.VelnefenST3Production.commands.Add(new global::PageTypeDefinition.VelnefenExternalApp
                {
                    // Parameters keep their leading space, so command plus value reads the same as
                    // Description().
                    command = Command,
                    value = 0 < Parameter?.Length ? " " + string.Join(" ", Parameter) : "",
                    type = "run",
                    key = Details,
                });
            }
            else
            {
                // The message says which part was null: the production object itself or only its
                // command list.
                LastErrorMessage = "Recording " + ((VelnefenSTLibrary.VelnefenST3Production == null) ? "object (VelnefenSTLibrary.VelnefenST3Production)" : "command list") + " is NULL";
                return false;
            }
            return true;
        }
        public bool Execute(string description)
        {
            // This throws instead of returning false. A parent such as ActionSelectLayer does not
            // catch it, so the exception leaves the parent's Execute.
            throw new NotSupportedException("Running an external program is not supported.");
        }

        public string Description() => $"Run Program, '{Command}{(0 < Parameter?.Length ? " " + string.Join(" ", Parameter) : "")}'";
        #endregion
    }
    /// <summary>
    /// Step that sends a single command byte followed by raw data bytes as one high-level request.
    /// </summary>
    public class ActionMBusCommand : IActionCell
    {
        #region Properties
        public string LastErrorMessage { get; private set; }
        public Exception LastException { get; private set; }
        public string Details { get { return Hint; }  }
        /// <summary>
        /// Row and Column are not set by the constructor and keep -1.
        /// </summary>
        public int Row { get; private set; } = -1;
        public int Column { get; private set; } = -1;
        public int Index { get; set; } = -1;
        public byte Command { get; private set; }
        public byte[] Data { get; private set; }
        public string Hint { get; private set; }
        #endregion
        #region Methods
        public ActionMBusCommand(byte command, byte[] data, string hint)
        {
            Command = command;
            Data = data;
            Hint = hint;
        }

        public string GetDebugInfo(ref string text)
        {
            string sIndent = ActionRecording.Indent();
            string info = $"{Index:D3} {sIndent}Call Function, '{Description()}'\n";
            text += info;
            return info;
        }

        public void PrintDebug()
        {
            string text = "";
            System.Diagnostics.Debug.Write(GetDebugInfo(ref text));
        }
        public bool InsertCommands()
        {
            if (VelnefenSTLibrary.VelnefenST3Production?.commands != null)
            {
                byte[] commands = { Command };
                // BitConverter gives "0A-1B", and the replace turns it into "0A, 1B". Command 0x05
                // is recorded as "05".
                string sCommand = BitConverter.ToString(commands, 0, commands.Length).Replace("-", ", ");
                // Null Data is recorded as an empty value string rather than failing.
                string sValue = Data == null ? "" : BitConverter.ToString(Data, 0, Data.Length).Replace("-", ", ");

                VelnefenSTLibrary.VelnefenST3Production.commands.Add(new DrareVianfigFunc
                {
                    command = sCommand,
                    value = sValue,
                    type = "hex",
                    key = Hint,
                });
            }
            else
            {
                LastErrorMessage = "Recording " + ((VelnefenSTLibrary.VelnefenST3Production == null) ? "object (VelnefenSTLibrary.VelnefenST3Production)" : "command list") + " is NULL";
                return false;
            }
            return true;
        }
        public bool Execute(string description)
        {
            bool bResult = false;
            LastErrorMessage = "";
            LastException = null;
            // A zero command byte or null Data skips the device call. The method then returns
            // false with LastErrorMessage left empty. An empty but non-null Data array still sends
            // a one-byte request.
            if (0x00 != Command && null != Data)
            {
                // The request sent is the Command byte followed directly by the data bytes.
                byte[] Req = new byte[1 + Data.Length];
                Req[0] = Command; Data.CopyTo(Req, 1);
                // The shared production object is passed by ref, so the executor may replace the
                // shared reference.
                bool status = Executor.HLFunction(ref VelnefenSTLibrary.VelnefenST3Production,
                                                  Req,
                                                  Description());
                if (status)
                {
                    DebugOut.Show("Executed '" + description + "' successfully.", DebugOut.EnumType.DebugInfo, DebugOut.EnumSubject.Device);
                    bResult = true;
                }
                else
                {
                    // The executor's last error text is appended in quotes only when it is
                    // non-empty.
                    LastErrorMessage = "Failed to execute " + Description() + (string.IsNullOrEmpty(Executor.LastErrorStatic) ? "" : " : '" + Executor.LastErrorStatic + "'") + ".";
                    DebugOut.Show(LastErrorMessage, DebugOut.EnumType.Error, DebugOut.EnumSubject.Device);
                }
            }
            return bResult;
        }

        public string Description()
        {
            // Example: Command 0x12 with Data {0x01} gives "M-Bus Low Level command '0x12', data
            // is [...]", with the data rendered by StringHelper.ToHex.
            return $"M-Bus Low Level command '0x{Command:X2}', data is [{(null != Data ? BRIBEVIO.Helper.StringHelper.ToHex(Data) : "NULL")}]";
        }
        #endregion
    }
    /// <summary>
    /// Step that sends a multi-byte command followed by data bytes as one high-level request.
    /// </summary>
    public class ActionMBusHighLevel : IActionCell
    {
        #region Fields

        #endregion
        #region Properties
        public string LastErrorMessage { get; private set; }
        public Exception LastException { get; private set; }
        public string Details { get { return Hint; } }
        public int Row { get; private set; } = -1;
        public int Column { get; private set; } = -1;
        public int Index { get; set; } = -1;
        public byte[] Command { get; private set; }
        public byte[] Data { get; private set; }
        public string Hint { get; private set; }
        #endregion
        #region Methods
        public ActionMBusHighLevel(byte[] command, byte[] data, string hint)
        {
            Command = command;
            Data = data;
            Hint = hint;
        }
        /// <summary>
        /// A null list becomes a null Command through the null-conditional. Execute then rejects
        /// it.
        /// </summary>
        public ActionMBusHighLevel(List<byte> command, byte[] data, string hint) : this(command?.ToArray(), data, hint) { }

        public string GetDebugInfo(ref string text)
        {
            string sIndent = ActionRecording.Indent();
            string info = $"{Index:D3} {sIndent}Send High Level Command: '{Description()}'\n";
            text += info;
            return info;
        }

        public void PrintDebug()
        {
            string text = "";
            System.Diagnostics.Debug.Write(GetDebugInfo(ref text));
        }
        public bool InsertCommands()
        {
            if (VelnefenSTLibrary.VelnefenST3Production?.commands != null)
            {
                VelnefenSTLibrary.VelnefenST3Production.commands.Add(new DrareVianfigFunc
                {
                    command = "[" + BitConverter.ToString(Command, 0, Command.Length).Replace("-", ", ") + "]",
                    value = "[" + (Data == null ? "" : BitConverter.ToString(Data, 0, Data.Length).Replace("-", ", ")) + "]",
                    type = "hex",
                    key = Hint,
                });
            }
            else
            {
                LastErrorMessage = "Recording " + ((VelnefenSTLibrary.VelnefenST3Production == null) ? "object (VelnefenSTLibrary.VelnefenST3Production)" : "command list") + " is NULL";
                return false;
            }
            return true;
        }
        public bool Execute(string description)
        {
            bool bResult = false;
            LastErrorMessage = "";
            LastException = null;

            // Null arrays count as length 0. Lengths are never negative, so the data test always
            // holds. Only a null or empty command is rejected, and null Data is allowed.
            int nComandLength = Command?.Length ?? 0;
            int nDataLength = Data?.Length ?? 0;
            if (0 < nComandLength && 0 <= nDataLength)
            {
                // Example: Command {0x10, 0x20} with Data {0x01} builds {0x10, 0x20, 0x01}. With
                // null Data the request is just the command bytes.
                byte[] Req = new byte[nComandLength + nDataLength];
                Command.CopyTo(Req, 0); Data?.CopyTo(Req, nComandLength);
                // Unlike ActionMBusCommand, this passes the caller's description as the executor's
                // log text.
                bResult = Executor.HLFunction(ref VelnefenSTLibrary.VelnefenST3Production, Req, description);
                if (bResult)
                {
                    DebugOut.Show("Executed '" + description + "' successfully.", DebugOut.EnumType.DebugInfo, DebugOut.EnumSubject.Device);
                }
                else
                {
                    LastErrorMessage = "Failed to execute " + Description() + (string.IsNullOrEmpty(Executor.LastErrorStatic) ? "" : " : '" + Executor.LastErrorStatic + "'") + ".";
                    DebugOut.Show(LastErrorMessage, DebugOut.EnumType.Error, DebugOut.EnumSubject.Device);
                }
            }
            else
            {
                // Example: a null Command with three data bytes gives "Command is NULL and Data
                // length is 3."
                LastErrorMessage = $@"Command {(null == Command ? "is NULL" : $@"length is {Command.Length}")} and Data {(null == Data ? "is NULL" : $@"length is {Data.Length}")}.";
            }
            return bResult;
        }

        /// <summary>
        /// Build the desciption for documentations
        /// </summary>
        /// <returns>Description for logging</returns>
        public string Description()
        {
            return $"M-Bus High Level command [{((null != Command) ? BRIBEVIO.Helper.StringHelper.ToHex(Command) : "NULL")}], data [{(null != Data ? BRIBEVIO.Helper.StringHelper.ToHex(Data) : "NULL")}]";
        }
        #endregion
    }
    /// <summary>
    /// Step that writes raw bytes to one page cell addressed by Row and Column. It is recorded as a
    /// cell entry that carries the textual Value and Type.
    /// </summary>
    public class ActionMBusLowLevel : IActionCell
    {
        #region Fields
        #endregion
        #region Properties
        public string LastErrorMessage { get; private set; }
        public Exception LastException { get; private set; }
        /// <summary>
        /// Example: Row 3, Column 12, Identifier "x" gives "page[03 | 12] 'x'".
        /// </summary>
        public string Details { get { return $"page[{Row:D2} | {Column:D2}] '{Identifier}'"; } }
        public int Row { get; private set; }
        public int Column { get; private set; }
        public string Identifier { get; set; }
        public byte[] Data { get; private set; }
        /// <summary>
        /// Value and Type are used only for the recorded entry and the description text. Execute
        /// sends Data.
        /// </summary>
        public string Value { get; private set; }
        public string Type { get; set; }
        public int Index { get; set; } = -1;
        #endregion
        #region Methods
        public ActionMBusLowLevel(int row, int column, string identifier, byte[] data, string value, string type)
        {
            Row = row;
            Column = column;
            Identifier = identifier;
            Data = data;
            Value = value;
            Type = type;
        }

        public string GetDebugInfo(ref string text)
        {
            string sIndent = ActionRecording.Indent();
            string info = $"{Index:D3} {sIndent}Low Level: '{Description()}'\n";
            text += info;
            return info;
        }

        public void PrintDebug()
        {
            string text = "";
            System.Diagnostics.Debug.Write(GetDebugInfo(ref text));
        }
        public bool InsertCommands()
        {
            if (VelnefenSTLibrary.VelnefenST3Production?.commands != null)
            {
                VelnefenSTLibrary.VelnefenST3Production.commands.Add(new DrareVianfigCell
                {
                    row = Row,
                    col = Column,
                    value = Value,
                    type = Type,
                    key = Identifier,
                });
            }
            else
            {
                LastErrorMessage = "Recording " + ((VelnefenSTLibrary.VelnefenST3Production == null) ? "object (VelnefenSTLibrary.VelnefenST3Production)" : "command list") + " is NULL";
                return false;
            }
            return true;
        }
        public bool Execute(string description)
        {
            bool bResult = true;
            LastErrorMessage = "";
            LastException = null;

            int nDataLength = Data?.Length ?? 0;
            // A null Data counts as length 0 and passes this test, so it reaches the executor as
            // null. The else branch cannot be reached with the lengths computed here.
            if (0 <= nDataLength)
            {
                // The executor takes the column before the row.
                bResult = Executor.LL_Write(ref VelnefenSTLibrary.VelnefenST3Production,
                                            Column, Row, Data,
                                            Description());
                if (bResult)
                {
                    DebugOut.Show("Executed '" + description + "' successfully.", DebugOut.EnumType.DebugInfo, DebugOut.EnumSubject.Device);
                }
                else
                {
                    LastErrorMessage = "Failed to execute " + Description() + (string.IsNullOrEmpty(Executor.LastErrorStatic) ? "" : " : '" + Executor.LastErrorStatic + "'") + ".";
                    DebugOut.Show(LastErrorMessage, DebugOut.EnumType.Error, DebugOut.EnumSubject.Device);
                }
            }
            else
            {
                LastErrorMessage = "Data " + (null == Data ? "is NULL" : $@"length is {Data.Length}")+ ".";
            }
            return bResult;
        }

        public string Description()
        {
            // Example: Row 1, Column 4, Identifier "id", Value "7" gives "M-Bus write page[01 |
            // 04] 'id', value = '7', data [...]".
            return string.Format(@"M-Bus write page[{0:D2} | {1:D2}] '{2}', value = '{3}', data [{4}]",
                                 Row, Column, Identifier, Value, (null != Data ? BRIBEVIO.Helper.StringHelper.ToHex(Data) : "NULL")
                                );
        }
        #endregion
    }

    #region ******   ActionNothingToDo   ******
    /// <summary>
    /// Placeholder step. It succeeds in both modes without touching the production object, so it
    /// also succeeds when that object is null.
    /// </summary>
    public class ActionNothingToDo : IActionCell
    {
        #region Fields
        #endregion
        #region Properties
        public string LastErrorMessage { get; private set; }
        public Exception LastException { get; private set; }
        public string Details { get; private set; }
        public int Row { get; private set; } = -1;
        public int Column { get; private set; } = -1;
        public int Index { get; set; } = -1;
        #endregion
        #region Constructors

        /// <summary>
        /// Uses a fixed default message as Details.
        /// </summary>
        public ActionNothingToDo()
            : this("Nothing to write to device.")
        { }
        public ActionNothingToDo(string details)
        {
            Details = details;
        }
        public ActionNothingToDo(int row, int column, string details)
        {
            Row = row;
            Column = column;
            Details = details;
        }
        #endregion
        #region Methods
        public string GetDebugInfo(ref string text)
        {
            string sIndent = ActionRecording.Indent();
            string info = $"{Index:D3} {sIndent}(ignored), '{Details}'\n";
            text += info;
            return info;
        }

        public void PrintDebug()
        {
            string text = "";
            System.Diagnostics.Debug.Write(GetDebugInfo(ref text));
        }
        public bool InsertCommands()
        {
            // Records nothing and reports success.
            return true;
        }
        public bool Execute(string description)
        {
            return true;
        }

        public string Description()
        {
            return Details;
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// Static state shared by every step. The shown code never resets it, so numbering and the
    /// global list grow across recordings.
    /// </summary>
    public class ActionRecording
    {
        #region Fields
        /// <summary>
        /// Starts at -1 and is pre-incremented in ActionSelectLayer.Add, so the first added step
        /// gets index 0.
        /// </summary>
        static internal int DebugIndex = -1;
        /// <summary>
        /// Flat list of every step added through Add, paired with its description, in the order
        /// added, regardless of which layer holds it.
        /// </summary>
        static internal List<ValueTuple<IAction, string>> s_AllActions = new List<ValueTuple<IAction, string>>();
        /// <summary>
        /// Number of spaces put in front of each debug line. ActionSelectLayer raises it by 2 while
        /// printing its children.
        /// </summary>
        static public int PrintIndent = 0;
        #endregion
        #region Properties
        static public string Indent() { return new string(' ', PrintIndent); }
        #endregion
    }

    /// <summary>
    /// Step that switches a page cell to a given layer and then records or runs the child steps
    /// that belong to that layer.
    /// </summary>
    public class ActionSelectLayer : IActionCell
    {
        #region Fields
        #endregion
        #region Properties
        public string LastErrorMessage { get; private set; }
        public Exception LastException { get; private set; }
        public string Details { get { return $"Select layer {Layer} ({Hint})"; } }
        public int Layer { get; private set; }
        public string Hint { get; private set; }
        public int Row { get; private set; } = -1;
        public int Column { get; private set; } = -1;
        public int Index { get; set; } = -1;
        /// <summary>
        /// Stays null until the first Add. With no children the layer step does nothing in either
        /// mode but still reports success.
        /// </summary>
        public List<WriteAction> Actions { get; private set; }
        #endregion
        #region Methods
        public ActionSelectLayer(int row, int column, int layer, string hint)
        {
            Row = row;
            Column = column;
            Layer = layer;
            Hint = hint;
        }

        public string GetDebugInfo(ref string text)
        {
            string sIndent = ActionRecording.Indent();
            string info = $"{Index:D3} {sIndent}Select layer {Layer}, '{Description()}'\n";
            text += info ;
            // Child lines go into the accumulator at the deeper indent. Only this header line is
            // returned, so PrintDebug writes just the header.
            if (null != Actions)
            {
                ActionRecording.PrintIndent += 2;
                foreach (var item in Actions)
                {
                    item.Action.GetDebugInfo(ref text);
                }
                // Restores the indent so the lines that follow are not shifted.
                ActionRecording.PrintIndent -= 2;
            }
            return info;
        }

        public void PrintDebug()
        {
            string text = "";
            System.Diagnostics.Debug.Write(GetDebugInfo(ref text));
        }
        public bool InsertCommands()
        {
            if (VelnefenSTLibrary.VelnefenST3Production?.commands != null)
            {
                // The layer entry is recorded only when there are children, so an empty layer
                // leaves the command list unchanged.
                if (0 < (Actions?.Count ?? 0))
                {
                    VelnefenSTLibrary.VelnefenST3Production.commands.Add(new DrareVianfigCell
                    {
                        row = Row,
                        col = Column,
                        value = Layer.ToString(),
                        type = typeof(int).ToString(),
                        key = "Select Layer " + Hint,
                    });
                    foreach (var item in Actions)
                    {
                        // A child that fails to record stops the remaining children. This method
                        // still returns true, and the child's error stays on the child.
                        if (!item.Action.InsertCommands())
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                LastErrorMessage = "Recording " + ((VelnefenSTLibrary.VelnefenST3Production == null) ? "object (VelnefenSTLibrary.VelnefenST3Production)" : "command list") + " is NULL";
                return false;
            }
            return true;
        }
        public bool Execute(string description)
        {
            bool bResult = true;
            LastErrorMessage = "";
            LastException = null;

            if (0 < (Actions?.Count ?? 0))
            {
                {
                    // The layer is selected by writing a layer page to this step's cell. Row and
                    // Column are narrowed to bytes.
                    layer_pagetyp pageCard = new layer_pagetyp((byte)Row, (byte)Column, Layer, "");
                    PageTypeDefinition.Page response = Executor.Write(ref VelnefenSTLibrary.VelnefenST3Production,
                                                                      pageCard);
                    // Success needs the device reply to be a layer page that reports the requested
                    // layer. A null reply or a different page type counts as failure.
                    bResult = (response is PageTypeDefinition.layer_pagetyp) &&
                              ((response as PageTypeDefinition.layer_pagetyp).Value == Layer);
                    if (bResult)
                    {
                        DebugOut.Show("Executed '" + description + "' successfully.", DebugOut.EnumType.DebugInfo, DebugOut.EnumSubject.Device);
                    }
                    else
                    {
                        LastErrorMessage = "Failed to execute " + Description() + (string.IsNullOrEmpty(Executor.LastErrorStatic) ? "" : " : '" + Executor.LastErrorStatic + "'") + ".";
                        DebugOut.Show(LastErrorMessage, DebugOut.EnumType.Error, DebugOut.EnumSubject.Device);
                    }
                }

                // Children run only after a successful layer switch; the first failing child stops
                // the run and makes the step fail.
                if (bResult)
                {
                    foreach (var item in Actions)
                    {
                        // Every child receives this step's description argument, not its own.
                        if (!item.Action.Execute(description))
                        {
                            bResult = false;
                            // The message names the failing child by the global index it got in
                            // Add.
                            LastErrorMessage = $"Failed to execute step {item.Action.Index} in layer {Layer}.";
                            break;
                        }
                    }
                }
            }
            return bResult;
        }

        public string Description()
        {
            return $"M-Bus Low Level write on page [{Row:D2} | {Column:D2}] '{Hint}', Layer {Layer}";
        }
        /// <summary>
        /// Children must be added through here so they get numbered and registered. Returns the
        /// wrapper that holds the action and its description.
        /// </summary>
        public WriteAction Add(IAction action, string description)
        {
            WriteAction writeAction = null;
            if (null == Actions)
            {
                Actions = new List<WriteAction>();
            }
            Actions.Add(writeAction = new WriteAction(action, description));
            // Overwrites any earlier index with the next global number. Example: adding to two
            // layers in turn gives 0, then 1, not 0 and 0.
            action.Index = ++ActionRecording.DebugIndex;
            // Also registers the child in the global flat list, so a step shows up there and in
            // its layer's Actions.
            ActionRecording.s_AllActions.Add((action, description));
            return writeAction;
        }
        #endregion
    }
}
