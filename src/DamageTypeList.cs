using System.Collections.Generic;

/*
The damage type list is for recording when the player gets hit (also slowly) by a zombie with one or more damage types active.
The purpose of the list is to store which which ever damage types of the zombie that has hit the player since the last call to pop().
The role of the list is to store the damage types which has dealt damage in the period between for the update call to handleNewZombieCategory.
The list is meant to be of on type CombatZombieCategory, since this category can be used for the boss zombies which can deal damage in combination.
*/
public class DamageTypeList
{
	// types (eg collider peer) to register as damage causing
	protected List<GameStatistics.With> m_received;
	
	public DamageTypeList()
	{
		m_received = new List<GameStatistics.With>(17);
	}
	
	// look at what this list has stored
	public GameStatistics.With[] peek()
	{
		return m_received.ToArray();
	}
	
	// looks at what this list has stored then empties it
	public  GameStatistics.With[] pop()
	{
		GameStatistics.With[] p = new GameStatistics.With[m_received.Count];
		m_received.CopyTo(p);
		m_received.Clear();		
		return p;
	}
	
	// send a type to the list to be registered as one causing damage
	public void onDamage(GameStatistics.With with)
    {
        // Duplicates are ignored, so the list records each type once no matter how often it hits.
        if (!m_received.Contains(with))
        {
            m_received.Add(with);
        }
    }
}
