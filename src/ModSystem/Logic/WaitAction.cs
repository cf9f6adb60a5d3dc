/*
 * Delays the actions listed after it by a duration drawn from a ModComplexFloat, either a constant
 * or a min/max range. Execute returns a WaitForSeconds, and IsCoroutine marks the action as one
 * that yields.
 */
using UnityEngine;

namespace ModSystem.Logic
{
    [ModWikiPageURL( "https://workshop.partygame.example/wiki/Wait_Action" )]
    [ModActionMeta( "Wait", IconType.Clock, IconColor.White, "Wait some time before running any actions placed below this action.", ActionCategory.Utility, PummelModTypeFlags.All, AdditionalActionUsageFlags.None )]
    [System.Serializable]
    public class WaitAction : ModAction
    {
        [SerializeField]
        private ModComplexFloat m_seconds = new ModComplexFloat();

        public ModComplexFloat Seconds
        {
            get { return m_seconds; }
            set { m_seconds = value; }
        }

        public WaitAction() : base( ModActionType.Wait )
        {
        }

        public override YieldInstruction Execute( ModEvent modEvent )
        {
            // A fresh generator seeded with the event seed means the same seed always gives the
            // same duration. The value is drawn before base.Execute runs.
            float secondsGenerated = m_seconds.GetValue( new System.Random( modEvent.Seed ) );
            base.Execute( modEvent );
            return new WaitForSeconds( secondsGenerated );
        }

        public override bool IsCoroutine()
        {
            return true;
        }

        public override ModActionExecutionTime GetExecutionTime( System.Random random )
        {
            return new ModActionExecutionTime( m_seconds.GetValue( random ), 0f );
        }

        public override void DrawInspector()
        {
            base.DrawInspector();
            ModEditorGui.InputComplexFloat( m_seconds.valueType == ComplexValueType.Constant ? "Duration (s)" : "Duration Min/Max (s)", ref m_seconds );
            m_seconds.min = Mathf.Clamp( m_seconds.min, 0f, 3600f );
            // Max is clamped from the current min, so it never falls below min after an edit; both
            // stay within 0 to 3600 seconds.
            m_seconds.max = Mathf.Clamp( m_seconds.max, m_seconds.min, 3600f );
        }
    }
}
