namespace DalviTix.Model
{
    public enum Steps { Nothing, Alfa }

    public enum MessageType { Ok, Warning, Error, Nothing, System }

    /// <summary>
    /// OperationTypes starts with Nothing, so each name here is one higher than in TicketTypes, and
    /// casting directly between the two picks the wrong member.
    /// </summary>
    public enum OperationTypes { Nothing, BuyCard, RechargeCard, ReturnCard, ChangeRoom }

    /// <summary>
    /// El valor es el índice de la operación en el tícket (Printer.Operations).
    /// </summary>
    public enum TicketTypes { BuyCard = 0, RechargeCard = 1, ReturnCard = 2, ChangeRoom = 3 }

    public enum CustomVar { MailTo, Print, TypeWifiOn }
}
