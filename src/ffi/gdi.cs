namespace ffi
{
    public static class gdi
    {
        /// <summary>
        /// Property ids of the hydraulic receivers. The standard ones are those of every part;
        /// symbols is the type id, and displacement, friction and volume are the ids that the
        /// engine's motor record reads (PROP_kJ, PROP_kV, PROP_tempstep); speed_rpm is the one
        /// its answer writes for a motor.
        /// </summary>
        public enum propertiesname
        {
            width = 0,
            height = 1,
            selection = 2,
            typeasi = 3,
            xc = 5,
            yc = 6,
            @ref = 7,
            desi = 8,
            fourni = 9,
            showsymbolc = 0x4FFFFFFF,
            symbols = 0x66778899,
            Output1_displacement = 0x60000000,
            Output1_friction = 0x60000001,
            volume = 0x60000002,
            speed_rpm = 0x60000003,
            adiabaticratio = 0x60000010,
            volumecaracteristic = 0x60000011,
            xc1 = 0x60000012,
            yc1 = 0x60000013,
            symbolslocal = 0x60000014,
            color = 0x60000015,
            command = 0x60000016
        }

        public enum asiconstants
        {
            ROTATION = 4
        }
    }
}
