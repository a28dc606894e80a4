! Yellow perch.
/common_name  yellow_perch
/compositional_parameters  lipid[%]=5.1; water[%]=78
