/// <summary>
/// Evolution steps of a mystic. FIRST is 1: Mystic picks Random.Range(1, count + 1) and
/// sets EnergySlots = (int)evolution + 1, which gives 2, 3 and 4 as EvolutionEnergySlot lists.
/// </summary>
public enum EMYSTIC_EVOLUTION
{
    FIRST = 1,
    SECOND,
    THIRD
}
