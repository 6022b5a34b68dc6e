// A car parked by the road, taking a spot
public class RoadsideVehicle : Vehicle
{
}
