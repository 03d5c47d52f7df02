/// <summary>
/// Projectile behaviours: explode on a timer, on collision, either, or deal collision damage.
/// </summary>
public enum ProjectileType
{
    TimedExplosion,
    CollisionExplosion,
    CollisionDamage,
    TimedCollisionExplosion,
}
