namespace GalleLin.Communicators.MercuryCommunicator
{
    /// <summary>
    /// A device wired to the controller (door, reader, input, output, elevator) that downloads its
    /// own configuration.
    /// </summary>
    internal interface IHardware
    {
        Tag Download(Tag parentTag);
    }

    /// <summary>
    /// A controller-wide record (card format, access level, holiday, region, time period) downloaded
    /// into slot number of the controller. A null tag means nothing was sent.
    /// </summary>
    internal interface ISystem
    {
        Tag Download(Controller controller, short number, Tag parentTag);
    }

    /// <summary>
    /// A record whose fields marked FieldLogCheck are written to the debug log only while Check is
    /// true.
    /// </summary>
    internal interface IFieldLogCheck
    {
        bool Check();
    }
}
