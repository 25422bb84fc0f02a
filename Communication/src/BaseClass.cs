/*
 * Keeps per-instance lists of errors, messages and exceptions. Each text entry is prefixed with a
 * location string built by BaseLibrary.Class.Location from a method and an optional parameter.
 * Derived classes record entries through the protected add methods. Callers read the entries in
 * insertion order through the Next properties, each of which advances its own cursor. Reset
 * empties the lists and rewinds the cursors.
 */
using System;
using System.Collections.Generic;

namespace Communication 
  {
  public class BaseClass
    {
    #region Properties
    public static string? LastErrorStatic { get; protected set; }
    public static string? LastMessageStatic { get; protected set; }
    public static Exception? LastExceptionStatic { get; protected set; }

    public List<string>? Errors { get; protected set; }
    public List<string>? Messages { get; protected set; }
    public List<Exception>? Exceptions { get; protected set; }

    public int IndexError { get; protected set; }
    public int IndexMessage { get; protected set; }
    public int IndexException { get; protected set; }

    public string? NextError
      {
      get
        {
        // The post-increment makes each read consume one entry; for example, with two errors,
        // successive reads return the first, the second, then null until more are added or Reset
        // runs.
        if (Errors is null || IndexError >= Errors.Count)
          return null;

        return Errors[IndexError++];
        }
      }

    public string? NextMessage
      {
      get
        {
        if (Messages is null || IndexMessage >= Messages.Count)
          return null;

        return Messages[IndexMessage++];
        }
      }

    public Exception? NextException
      {
      get
        {
        if (Exceptions is null || IndexException >= Exceptions.Count) return null;

        return Exceptions[IndexException++];
        }
      }

    #endregion Properties

    #region Methods
    /// <summary>
    /// Clears only the static last-value properties; instance Reset leaves them untouched.
    /// </summary>
    static void ResetStatic()
      {
      LastErrorStatic = null;
      LastMessageStatic = null;
      LastExceptionStatic = null;
      }

    #region Constructors and Initialisers
    public BaseClass()
      {
      Errors = new List<string>();
      Messages = new List<string>();
      Exceptions = new List<Exception>();

      Initialize();
      }

    /// <summary>
    /// Empties the lists in place rather than replacing them, and rewinds all three cursors so no
    /// stale position points past the cleared data.
    /// </summary>
    void Initialize()
      {
      if (Errors != null) Errors.Clear();
      if (Messages != null) Messages.Clear();
      if (Exceptions != null) Exceptions.Clear();

      IndexError = 0;
      IndexMessage = 0;
      IndexException = 0;
      }

    /// <summary>
    /// Always reports true here; overrides can add their own clearing.
    /// </summary>
    public virtual bool Reset()
      {
      Initialize();

      return true;
      }
    #endregion Constructors and Initialisers

    #region Messages Management
    protected void ErrorsAdd(string message, System.Reflection.MethodBase? method, string? parameter = null)
      {
      string location = BaseLibrary.Class.Location(method, parameter);

      if (Errors is not null) Errors.Add(location + " : " + message);
      }

    protected void ErrorsAdd(Exception exception, System.Reflection.MethodBase? method, string? parameter = null)
      {
      string location = BaseLibrary.Class.Location(method, parameter);

      // The exception is recorded twice, as text in Errors and as the object in Exceptions, so the
      // two lists' counts and cursors move independently.
      if (Errors is not null) Errors.Add(location + " : Exception '" + exception.Message + "'");

      Exceptions?.Add(exception);
      }

    protected void MessageAdd(string message, System.Reflection.MethodBase? method, string? parameter = null)
      {
      string location = BaseLibrary.Class.Location(method, parameter);

      if (Messages is not null) Messages.Add(location + " : " + message);
      }
    #endregion Messages Management

    #endregion Methods
    }
  }
