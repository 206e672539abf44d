/*
 * Holds one message as a kind, a title and a detail, which are set once by a constructor and then
 * only read. The two-argument constructor forwards to the three-argument one with
 * AuthenticationType.Unknown as the kind. The three-argument constructor stores all three values
 * through the private setters of Kind, Title and Detail. Every numbered Get method returns one of
 * those same three fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public sealed class Notice
{
    /// <summary>
    /// Written only by Kind's private setter, which only the constructor calls, so the value cannot
    /// change after construction.
    /// </summary>
    private AuthenticationType kind;
    private string title;
    private string detail;

    /// <summary>
    /// Every GetDetailN method returns the same field as the Detail property, so they all always
    /// agree.
    /// </summary>
    public string GetDetail1()
    {
        return this.detail;
    }

    public string GetTitle1()
    {
        return this.title;
    }

    /// <summary>
    /// Every GetKindN method returns the same field as the Kind property.
    /// </summary>
    public AuthenticationType GetKind1()
    {
        return this.kind;
    }

    public AuthenticationType GetKind2()
    {
        return this.kind;
    }

    public AuthenticationType GetKind3()
    {
        return this.kind;
    }

    public AuthenticationType GetKind4()
    {
        return this.kind;
    }

    public string GetTitle2()
    {
        return this.title;
    }

    public AuthenticationType GetKind5()
    {
        return this.kind;
    }

    public string GetTitle3()
    {
        return this.title;
    }

    public string GetTitle4()
    {
        return this.title;
    }

    public string GetTitle5()
    {
        return this.title;
    }

    public string GetDetail2()
    {
        return this.detail;
    }

    public string GetTitle6()
    {
        return this.title;
    }

    public string GetDetail3()
    {
        return this.detail;
    }

    public string GetDetail4()
    {
        return this.detail;
    }

    public string GetTitle7()
    {
        return this.title;
    }

    public string GetTitle8()
    {
        return this.title;
    }

    public AuthenticationType GetKind6()
    {
        return this.kind;
    }

    public string GetTitle9()
    {
        return this.title;
    }

    /// <summary>
    /// Example: new Notice("Error", "Timeout") gives Kind Unknown, Title "Error" and Detail
    /// "Timeout".
    /// </summary>
    public Notice(string title, string detail) : this(AuthenticationType.Unknown, title, detail)
    {
    }

    public string GetTitle10()
    {
        return this.title;
    }

    public AuthenticationType GetKind7()
    {
        return this.kind;
    }

    public string GetDetail5()
    {
        return this.detail;
    }

    public AuthenticationType GetKind8()
    {
        return this.kind;
    }

    public string GetTitle11()
    {
        return this.title;
    }

    public string GetDetail6()
    {
        return this.detail;
    }

    public AuthenticationType GetKind9()
    {
        return this.kind;
    }

    public string GetTitle12()
    {
        return this.title;
    }

    public AuthenticationType GetKind10()
    {
        return this.kind;
    }

    public AuthenticationType GetKind11()
    {
        return this.kind;
    }

    /// <summary>
    /// Arguments are stored without any checks, so a null title or detail is kept and returned as
    /// null by every matching getter.
    /// </summary>
    public Notice(AuthenticationType kind, string title, string detail)
    {
        this.Kind = kind;
        this.Title = title;
        this.Detail = detail;
    }

    /// <summary>
    /// The private setter keeps outside code from replacing the detail, and the class is sealed, so
    /// no subclass can either.
    /// </summary>
    public string Detail
    {
        get
        {
            return this.detail;
        }
        private set
        {
            this.detail = value;
        }
    }

    public AuthenticationType GetKind12()
    {
        return this.kind;
    }

    public string GetTitle13()
    {
        return this.title;
    }

    public AuthenticationType GetKind13()
    {
        return this.kind;
    }

    public string GetDetail7()
    {
        return this.detail;
    }

    /// <summary>
    /// The private setter stops outside code from changing the kind after the constructor runs.
    /// </summary>
    public AuthenticationType Kind
    {
        get
        {
            return this.kind;
        }
        private set
        {
            this.kind = value;
        }
    }

    public string GetTitle14()
    {
        return this.title;
    }

    public string GetDetail8()
    {
        return this.detail;
    }

    public string GetDetail9()
    {
        return this.detail;
    }

    /// <summary>
    /// Title has a private setter as well, so all three values are fixed once the object is built.
    /// </summary>
    public string Title
    {
        get
        {
            return this.title;
        }
        private set
        {
            this.title = value;
        }
    }

    public string GetTitle15()
    {
        return this.title;
    }

    public string GetTitle16()
    {
        return this.title;
    }

    public string GetDetail10()
    {
        return this.detail;
    }

    /// <summary>
    /// Like the other GetKindN methods, this returns the kind field directly, so it matches Kind.
    /// </summary>
    public AuthenticationType GetKind14()
    {
        return this.kind;
    }
}
