namespace lorvenor
{
    /// <summary>
    /// Row kinds of the properties panel.
    /// </summary>
    public enum Fieldtype
    {
        _separator,
        _str,
        _color,
        _int,
        _uint,
        _double,
        _doublepressure,
        _doublepressureregulhydr,
        _doublepressureregulpneu,
        _doublepressureregulhydr2,
        _bool,
        _hidden
    }

    /// <summary>
    /// Property ids that the editor asks of any part: a measured value, an integer value, and the
    /// redraw bits.
    /// </summary>
    public enum propertyfield
    {
        DATA_SIGNEDFLOAT = 0x202,
        DATA_INTEGER = 0x203,
        DATA_CHANGEMENT = 0x4FFFFFFF
    }

    /// <summary>
    /// Property ids of the valve parts: the standard ones, the redraw id, the type id, and the
    /// states that the engine's answer writes (0x60000000 to 0x60000002).
    /// </summary>
    public enum propertyname
    {
        largeur___ = 0,
        hauteur___ = 1,
        selectionne___ = 2,
        horizontal___ = 3,
        rotation___ = 4,
        posx___ = 5,
        posy___ = 6,
        ref___ = 7,
        desi___ = 8,
        fourni___ = 9,
        pleaseredraw___ = 0x4FFFFFFF,
        type___ = 0x66778899,
        etatvanne = 0x60000000,
        etat1 = 0x60000001,
        etat2 = 0x60000002
    }

    [System.Flags]
    public enum Format : uint
    {
        DT_CENTER = 1,
        DT_VCENTER = 4,
        DT_SINGLELINE = 32
    }
}
