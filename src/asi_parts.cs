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
public class asi_alim24v : asiobj { }
public class asi_alim0v : asiobj { }
public class asi_aliml1 : asiobj { }
public class asi_aliml2 : asiobj { }
public class asi_aliml3 : asiobj { }
public class asi_alimn : asiobj { }
public class asi_alimv : asiobj { }
public class asi_light : asiobj { }
public class asi_diode : asiobj { }
public class asi_conn : asiobj { }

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
