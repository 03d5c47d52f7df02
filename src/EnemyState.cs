/// <summary>
/// State interface whose Enter, Update and Exit methods each receive the CEnemy acted on.
/// </summary>
public interface EnemyState
{
    void Enter( CEnemy enemy );
    void Update( CEnemy enemy );
    void Exit( CEnemy enemy );
}
