using static lorvenor.asi;

// Library parts listed in asi.libasiobjs whose drawing and behaviour are not written yet.

// Pneumatic

// Electrical
public class asi_contact : asiobj { }
public class asi_coil : asiobj { }
public class asi_alim24v : asiobj { }
public class asi_alim0v : asiobj { }
public class asi_aliml1 : asiobj { }
public class asi_aliml2 : asiobj { }
public class asi_aliml3 : asiobj { }
public class asi_alimn : asiobj { }
public class asi_alimv : asiobj { }
public class asi_light : asiobj { }
public class asi_diode : asiobj { }
public class Motor : asiobj { }
public class asi_inpu : asiobj { }
public class asi_conn : asiobj { }

// Hydraulic

// Logic and display
public class SevenSegment : asiobj { }
public class asi_affi : asiobj { }
public class asi_rcod : asiobj { }
public class asi_comp4 : asiobj { }
public class asi_compt : asiobj { }
public class asi_logic : asiobj { }
public class asi_logice : asiobj { }
