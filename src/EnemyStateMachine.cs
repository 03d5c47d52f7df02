/// <summary>
/// Holds an enemy's states by index and runs the current one, where -1 means no state. SetState
/// calls Exit on the old state before Enter on the new, and does nothing when the index is
/// unchanged and force is false.
/// </summary>
public class EnemyStateMachine {
    private int state;

    private EnemyState[] states;

    public EnemyStateMachine(EnemyState[] states)
    {
        this.states = states;
        this.state = -1;
    }

    public void SetState(CEnemy enemy, int next, bool force)
    {
        if (this.state == next && !force)
            return;

        if (this.state != -1)
            this.states[this.state].Exit(enemy);

        this.state = next;

        if (this.state != -1)
            this.states[this.state].Enter(enemy);
    }

    public int GetCurrentState()
    {
        return this.state;
    }

    public void Update(CEnemy enemy)
    {
        if (this.state != -1)
            this.states[this.state].Update(enemy);			
    }
}
