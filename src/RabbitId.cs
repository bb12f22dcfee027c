/// <summary>
/// Rabbits the code treats specially, by their rabbit_id in the rabbit config.
/// </summary>
public enum RabbitId
{
    CutenessGrenade = 4,
}
