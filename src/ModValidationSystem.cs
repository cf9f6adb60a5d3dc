/*
 * Stores validation issues by severity and runs every validator found by reflection.
 * ModValidationSystem creates one instance of each non-interface type assignable to
 * ModValidationCallbackReceiver, once. Each ValidateCurrentMod call then passes the editor's
 * current mod and a fresh ModValidationResult to all of them in turn. ModValidationResult keeps
 * one list per ModIssueSeverity value, which the add methods and getters index. ModIssueInfo
 * carries one issue and its optional fix callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ModIssueInfo
{
	public ModIssueInfo(ModIssueSeverity severity, string title, string description = "", string helpLink = "", Action fixAction = null)
	{
		Severity = severity;
		Title = title;
		// An empty description falls back to the title. For example, AddError("Number of rounds
		// must be greater than zero", "") shows that text as both title and description.
		Description = description == "" ? title : description;
		HelpLink = helpLink;
		m_fixAction = fixAction;
	}

	public bool HasFixAction()
	{
		return m_fixAction != null;
	}

	public void SetFixAction(Action fixAction)
	{
		m_fixAction = fixAction;
	}

	public void FixIssue()
	{
		m_fixAction?.Invoke();
	}

	public ModIssueSeverity Severity { get; }
	public string Title { get; }
	public string Description { get; }
	public string HelpLink { get; }
	private Action m_fixAction;
}

public class ModValidationResult
{
	public ModValidationResult()
	{
		// One list is created for every defined severity, so adds and getters always find their
		// key.
		var modIssues = (ModIssueSeverity[])Enum.GetValues(typeof(ModIssueSeverity));
		foreach(var issue in modIssues)
		{
			m_issues.Add(issue, new List<ModIssueInfo>());
		}
	}

	public void AddError(string title, string description = "", string helpLink = "", Action fixAction = null)
	{
		AddIssue(ModIssueSeverity.Error, title, description, helpLink, fixAction);
	}
	public void AddWarning(string title, string description = "", string helpLink = "", Action fixAction = null)
	{
		AddIssue(ModIssueSeverity.Warning, title, description, helpLink, fixAction);
	}
	public void AddInfo(string title, string description = "", string helpLink = "", Action fixAction = null)
	{
		AddIssue(ModIssueSeverity.Information, title, description, helpLink, fixAction);
	}

	public void AddIssue(ModIssueSeverity severity, string title, string description = "", string helpLink = "", Action fixAction = null)
	{
		var issue = new ModIssueInfo(severity, title, description, helpLink, fixAction);
		m_issues[severity].Add(issue);
	}

	public void AddIssues(List<ModIssueInfo> issues)
	{
		foreach (var info in issues)
		{
			m_issues[info.Severity].Add(info);
		}
	}

	/// <summary>
	/// Runs every stored fix in dictionary order. The fixes edit the scene, but the stored issues
	/// are not updated; ValidateCurrentMod must run again to see the new state.
	/// </summary>
	public void FixAllIssues()
	{
		foreach (var issues in m_issues)
		{
			foreach (var issue in issues.Value)
			{
				if (issue.HasFixAction())
				{
					issue.FixIssue();
				}
			}
		}
	}

	public List<ModIssueInfo> Errors { get { return m_issues[ModIssueSeverity.Error]; } }
	public List<ModIssueInfo> Warnings { get { return m_issues[ModIssueSeverity.Warning]; } }
	public List<ModIssueInfo> Info { get { return m_issues[ModIssueSeverity.Information]; } }

	public int ErrorCount {  get { return m_issues[ModIssueSeverity.Error].Count; } }
	public int WarningCount { get { return m_issues[ModIssueSeverity.Warning].Count; } }
	public int InformationCount { get { return m_issues[ModIssueSeverity.Information].Count; } }

	/// <summary>
	/// Only errors make a mod invalid; warnings and info do not.
	/// </summary>
	public bool IsModValid { get { return ErrorCount <= 0; } }

	public bool HasIssues { get { return ErrorCount > 0 || WarningCount > 0 || InformationCount > 0; } }

	public bool HasFixableIssues {
		get {
			foreach (var issues in m_issues)
			{
				foreach (var issue in issues.Value)
				{
					if (issue.HasFixAction())
					{
						return true;
					}
				}
			}

			return false;
		}
	}

	private Dictionary<ModIssueSeverity, List<ModIssueInfo>> m_issues = new Dictionary<ModIssueSeverity, List<ModIssueInfo>>();
}


public class ModValidationSystem
{
	/// <summary>
	/// Static cache shared by all calls. It is filled on the first ValidateCurrentMod call and
	/// never rebuilt.
	/// </summary>
	private static List<ModValidationCallbackReceiver> m_validators;

	public static ModValidationResult ValidateCurrentMod()
	{
		if(m_validators == null) CreateValidators();
		var result = new ModValidationResult();
		foreach(var validator in m_validators)
		{
			validator.OnValidateMod(EditorSystem.Instance.CurrentMod, result);
		}
		return result;
	}

	private static void CreateValidators()
	{
		if (m_validators != null) return;

		m_validators = new List<ModValidationCallbackReceiver>();
		var interfaceType = typeof(ModValidationCallbackReceiver);
		// Scans the types of every loaded assembly. Each implementing class is created with
		// Activator.CreateInstance, so it needs a public parameterless constructor.
		var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(s => s.GetTypes())
			.Where(p => interfaceType.IsAssignableFrom(p));

		foreach (var type in types)
		{
			// The interface type is itself assignable to itself, so interfaces are filtered out
			// here.
			if (!type.IsInterface)
			{
				var validator = (ModValidationCallbackReceiver)Activator.CreateInstance(type);
				m_validators.Add(validator);
			}
		}
	}
}
