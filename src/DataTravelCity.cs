/*
 * Holds one travel city read from XML: its id, name, postcard string, experience value and traffic
 * type. The three integers go through int.Parse, so a missing or non-numeric value throws.
 */
using System;
using System.Security;

public class DataTravelCity
{
    public int travelCityId;
    public string travelCityName;
    public string travelCityPostcard;
    public int travelCityExp;
    public int travelTrafficType;

    public void initWithXml(SecurityElement child)
    {

        this.travelCityId = int.Parse(child.Attribute("travel_city_id"));
        this.travelCityName = child.Attribute("travel_city_name");
        this.travelCityPostcard = child.Attribute("travel_city_postcard");
        this.travelCityExp = int.Parse(child.Attribute("travel_city_exp"));
        this.travelTrafficType = int.Parse(child.Attribute("travel_traffic_type"));
    }
}
