/*
 * A finite state machine: states are registered under string keys, one is current at a time, and
 * Update and button presses are forwarded to it. ChangeState calls OnExit on the old state before
 * OnEnter on the new one, while SetState only enters. The follow-state list a State carries is
 * read only through HasFollowState; the machine does not consult it when changing state.
 */
using UnityEngine;
using System.Collections.Generic;


namespace statemachine
{
    public class State
    {
        public State( string followStates = null )
        {
            if( followStates != null && followStates.Length > 0 )
            {
                // Names are split on commas without trimming, so "a, b" stores " b" and
                // HasFollowState("b") is false.
                m_followStates = followStates.Split( ',' );
            }
        }

        public bool HasFollowState( string stateName )
        {
            return m_followStates != null && System.Array.IndexOf( m_followStates, stateName ) >= 0;
        }

        public virtual void OnEnter( StateMachine fsm )
        {}

        public virtual void Update( StateMachine fsm )
        {}

        public virtual void OnExit( StateMachine fsm )
        {}
            
        public virtual void BtnPress( StateMachine fsm, string btnName )
        {}

        private string[] m_followStates;
    }

    public class StateMachine
    {        
        private GameObject m_parent;
        private State m_state;
        private Dictionary<string, State> m_states = new Dictionary<string, State>();
        /// <summary>
        /// Stays empty until SetState or ChangeState runs.
        /// </summary>
        private string m_currentState = string.Empty;        

        public StateMachine( GameObject parent )
        {
            m_parent = parent;
        }

        public void AddState( string key, State newState )
        {
            // Registering an existing key replaces the earlier state.
            m_states[key] = newState;
        }

        public void SetState( string key )
        {
            // Unlike ChangeState, the previous state gets no OnExit; an unknown key throws
            // KeyNotFoundException.
            m_currentState = key;
            m_state = m_states[key];
            m_state.OnEnter( this );
        }

        public string GetCurrentStateName()
        {
            return m_currentState;
        }

        /// <summary>
        /// The lookup comes first, so an unknown key throws before any OnExit. Changing to the
        /// current state leaves and enters it again.
        /// </summary>
        public void ChangeState( string key )
        {
            State newState = m_states[key];

            if( m_state != null )
            {
                m_state.OnExit( this );
            }

            m_state = newState;

            m_currentState = key;

            m_state.OnEnter( this );
        }

        public void Update()
        {
            // Before any state is set, Update and BtnPress do nothing.
            if( m_state != null )
            {
                m_state.Update( this );
            }
        }

        public GameObject GetParent()
        {
            return m_parent;
        }

        public void BtnPress( string btnName )
        {
            if( m_state != null )
            {
                m_state.BtnPress( this, btnName );
            }
        }
    }
}
