/*
 * Plain data holder for a space's ticket settings: nine string fields, each behind a get/set
 * property with no checks. The DayTicket property reads and writes the ticketPrice field.
 */
using UnityEngine;

public class TicketModel
{
    private string description;

    private string spaceHeight;

    private string ticketPrice;

    private string monthTicket;

    private string seasonTicket;

    private string anualTicket;

    private string lifetimeTicke;

    private string payTicketType;

    private string payTime;

    public string Description { get => description; set => description = value; }
    public string SpaceHeight { get => spaceHeight; set => spaceHeight = value; }
    public string DayTicket { get => ticketPrice; set => ticketPrice = value; }
    public string MonthTicket { get => monthTicket; set => monthTicket = value; }
    public string SeasonTicket { get => seasonTicket; set => seasonTicket = value; }
    public string AnualTicket { get => anualTicket; set => anualTicket = value; }
    public string LifetimeTicke { get => lifetimeTicke; set => lifetimeTicke = value; }
    public string PayTicketType { get => payTicketType; set => payTicketType = value; }
    public string PayTime { get => payTime; set => payTime = value; }

    /// <summary>
    /// Leaves out PayTicketType and PayTime and puts no separator after the Description label, so a
    /// description "A" starts the text as "DescriptionA SpaceHeight:". A null value appears as
    /// empty text in the concatenation.
    /// </summary>
    public override string ToString()
    {
        return "Description" + Description + "" +
            " SpaceHeight:" + SpaceHeight + "" +
            " DayTicket:" + DayTicket + "" +
            " MonthTicket:" + MonthTicket + "" +
            " SeasonTicket:" + SeasonTicket + "" +
            " AnualTicket：" + AnualTicket + "" +
            " LifetimeTicke：" + LifetimeTicke;
    }
}
