using BaseLibrary;
using System;

namespace VelnefenLibrary.Recording
{
    // Represents an atomic action that can be recorded and replayed.
    public interface IAction
    {
        // Message of the last error that occurred.
        string LastErrorMessage { get; }
        // Exception of the last error that occurred.
        Exception LastException { get; }
        // Detail text of the action.
        string Details { get; }
        // Position of the action in its sequence.
        int Index { get; set; }

        string Description();
        /// <summary>
        /// Appends to the caller's text by reference and also returns a string.
        /// </summary>
        string GetDebugInfo(ref string text);
        void PrintDebug();
        /// <summary>
        /// Returns false when the commands could not be queued, leaving the action unexecuted.
        /// </summary>
        bool InsertCommands();
        /// <summary>
        /// The description is passed per call, so one recorded action can be replayed under
        /// different labels.
        /// </summary>
        bool Execute(string description);
    }

    // Represents a cell-related, atomic action that can be recorded and replayed.
    public interface IActionCell : IAction
    {
        // Target row in the device matrix.
        int Row { get; }
        // Target column in the device matrix.
        int Column { get; }
    }

}
