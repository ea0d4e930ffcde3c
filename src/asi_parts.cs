using static lorvenor.asi;

// Library parts listed in asi.libasiobjs whose drawing and behaviour are not written yet.

// Pneumatic
public class asi_alimpneu : asiobj { }
public class asi_alimechap : asiobj { }
public class asi_alimobtur : asiobj { }
public class PneumaticCylinder : asiobj { }
public class PneumaticValve : asiobj { }
public class PneumaticRegulator : asiobj { }
public class PneumaticMisc : asiobj { }
public class PneumaticDetector : asiobj { }
public class asi_acup : asiobj { }
public class asi_manod : asiobj { }

// Electrical
public class asi_contact : asiobj { }
public class asi_coil : asiobj { }
public class Motor : asiobj { }
public class asi_inpu : asiobj { }

// Hydraulic
public class asi_alimhydr : asiobj { }
public class asi_alimexhydr : asiobj { }
public class HydraulicCylinder : asiobj { }
public class asi_valvehydr : asiobj { }
public class asi_mischydr : asiobj { }
public class HydraulicRegulator : asiobj { }
public class HydraulicAccumulator : asiobj { }
public class asi_dethydr : asiobj { }

// Logic and display
public class SevenSegment : asiobj { }
public class asi_affi : asiobj { }
public class asi_rcod : asiobj { }
public class asi_comp4 : asiobj { }
public class asi_compt : asiobj { }
public class asi_logic : asiobj { }
public class asi_logice : asiobj { }
