-- Store version 3.2 to 3.3: sets the version row.
update settings set value='3.3' where id='3B2C589B';
