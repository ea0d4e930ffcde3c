using static lorvenor.asi;

// Library parts listed in asi.libasiobjs whose drawing and behaviour are not written yet.

// Pneumatic

// Electrical
public class asi_contact : asiobj { }
public class asi_coil : asiobj { }
public class Motor : asiobj { }
public class asi_inpu : asiobj { }

// Hydraulic

// Logic and display
public class SevenSegment : asiobj { }
public class asi_affi : asiobj { }
public class asi_rcod : asiobj { }
public class asi_comp4 : asiobj { }
public class asi_compt : asiobj { }
public class asi_logic : asiobj { }
public class asi_logice : asiobj { }
